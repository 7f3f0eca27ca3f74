/*
 * A single-paragraph rich text box that mixes plain runs with token chips and mirrors its content
 * both ways into the Text dependency property as an encoded string. PullString asks the Tokenizer
 * to turn the paragraph's inlines into encoded text, and PushString rebuilds the paragraph from
 * encoded text. Two flags stop the sync from looping. While code edits the document, OnTextChanged
 * is skipped and the sync runs once when the flag is cleared. While the control writes Text, the
 * property callback does not push that value back. Cut, copy and paste move lists of pieces
 * through a private clipboard format.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using Tortadex.PrinterExtension.WatermarkManagement;
using System.ComponentModel;

namespace Tortadex.PrinterExtension.WatermarkManagement
{
    public class TokenizedTextBox : RichTextBox, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        private const string _clipboardFormatId = "{062B995B-BF86-4B10-A58F-FD02A0468170}";

        /// <summary>
        /// Backing field for IsCodeChangeInProgress; while it is true, OnTextChanged returns at
        /// once.
        /// </summary>
        private bool _modifying = false;

        /// <summary>
        /// The escape token is passed separately so the Tokenizer treats it as literal text rather
        /// than as a chip.
        /// </summary>
        private Tokenizer _tokenizer = new Tokenizer(WatermarkTokens.AllTokens, WatermarkTokens.EscapeToken);

        // HACK - hard-coded padding to deal with text being cut off at the bottom in monitor preview mode
        private readonly Thickness _textOnlyPadding = new Thickness(0, 3, 0, 0);
        /// <summary>
        /// Used whenever ContainsTokens is true; see AdjustPadding.
        /// </summary>
        private readonly Thickness _tokenPadding = new Thickness(0, 0, 0, 0);

        public TokenizedTextBox()
        {
            // Other members read only Document.Blocks.FirstBlock as a Paragraph, so the document
            // starts as exactly one empty paragraph.
            Document.Blocks.Clear();
            Document.Blocks.Add(new Paragraph());
            // With returns and tabs refused, the content stays in one paragraph; paste strips the
            // same characters.
            AcceptsReturn = false;
            AcceptsTab = false;

            // These handlers replace the built-in clipboard commands so that chips survive cut,
            // copy and paste inside the control.
            var cutBinding = new CommandBinding(ApplicationCommands.Cut, CutHandler);
            var copyBinding = new CommandBinding(ApplicationCommands.Copy, CopyHandler);
            var pasteBinding = new CommandBinding(ApplicationCommands.Paste, PasteHandler);

            CommandBindings.Add(cutBinding);
            CommandBindings.Add(copyBinding);
            CommandBindings.Add(pasteBinding);

            HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
            // Fixes the document's layout width at 490 device-independent units, so text wraps at
            // that width.
            Document.PageWidth = 490.0;
        }

        /// <summary>
        /// True when the paragraph holds a chip, or plain text containing the escape token's
        /// display string, as decided by Tokenizer.ContainsToken.
        /// </summary>
        public bool ContainsTokens
        {
            get
            {
                var paragraph = Document.Blocks.FirstBlock as Paragraph;
                if(paragraph == null) {
                    return false;
                }
                return _tokenizer.ContainsToken(paragraph.Inlines);
            }
        }

        public void InsertToken(Token token)
        {
            if(token == null) {
                return;
            }
            // Setting the flag suppresses OnTextChanged while the inline is inserted; clearing it
            // then updates Text and padding once.
            IsCodeChangeInProgress = true;
            var piece = new Tokenizer.Piece() { Text = token.Display, IsToken = true, AutomationName = token.AutomationName };
            InsertPiece(piece);
            IsCodeChangeInProgress = false;
        }

        public ControlTemplate TokenTemplate
        {
            get
            {
                return _tokenizer.TokenTemplate;
            }
            set
            {
                // Changing the template round-trips the content through its encoded text, so every
                // chip inline is rebuilt with the new template.
                _tokenizer.TokenTemplate = value;
                string text = PullString();
                PushString(text);
                PropertyChanged(this, new PropertyChangedEventArgs("TokenTemplate"));
            }
        }
        #region Text - DependencyProperty of type string

        /// <summary>
        /// Binds two-way by default, so a bound source receives the encoded string whenever the
        /// user edits.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
         "Text",
         typeof(string),
         typeof(TokenizedTextBox),
         new FrameworkPropertyMetadata(
             null,
             FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
             new PropertyChangedCallback(TextPropertyChanged)));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
        #endregion

        /// <summary>
        /// The screen-reader version of Text, with each token replaced by its automation name.
        /// </summary>
        public string TokenizedText
        {
            get
            {
                return _tokenizer.GetTokenizedText(Text);
            }
        }


        private void CutHandler(object sender, ExecutedRoutedEventArgs e)
        {
            // The selection is copied before it is cleared; clearing it raises TextChanged, which
            // updates Text.
            CopyContent();
            Selection.Text = "";
            e.Handled = true;
        }

        private void CopyHandler(object sender, ExecutedRoutedEventArgs e)
        {
            CopyContent();
            e.Handled = true;
        }

        private void PasteHandler(object sender, ExecutedRoutedEventArgs e)
        {
            IsCodeChangeInProgress = true;
            // A non-empty selection is replaced by the pasted content.
            if(!Selection.IsEmpty) {
                Selection.Text = "";
            }

            // We prefer to paste tokens than plain text, and we might have plain text that looks like tokens
            if(Clipboard.ContainsData(_clipboardFormatId)) {
                // Each piece is inserted at the caret, and InsertPiece moves the caret past it, so
                // the pieces land in clipboard order.
                var pieces = Clipboard.GetData(_clipboardFormatId) as List<Tokenizer.Piece>;
                if(pieces != null) {
                    foreach(var piece in pieces) {
                        InsertPiece(piece);
                    }
                }
            }
            else if(Clipboard.ContainsText()) {
                var text = Clipboard.GetText();
                // Strip out any line breaks
                text = text.Replace("\r", "");
                text = text.Replace("\n", "");
                text = text.Replace("\t", "");
                // Plain text becomes one non-token piece, even if it contains token backing
                // strings.
                InsertPiece(new Tokenizer.Piece() { Text = text, IsToken = false, AutomationName = text });
            }
            IsCodeChangeInProgress = false;
            // OnTextChanged skipped the base handler during the paste, so TextChanged listeners
            // are notified here, with UndoAction.Clear.
            RaiseEvent(new TextChangedEventArgs(TextBoxBase.TextChangedEvent, UndoAction.Clear));
            e.Handled = true;
        }

        private void CopyContent()
        {
            var paragraph = Document.Blocks.FirstBlock as Paragraph;
            if(paragraph == null) {
                Clipboard.SetText("");
                return;
            }
            var pieces = new List<Tokenizer.Piece>();
            // Parent is a Run only when a selection end lies inside plain text; at a chip or
            // between inlines it is null.
            var firstRun = this.Selection.Start.Parent as Run;
            var lastRun = this.Selection.End.Parent as Run;

            // The selection lies within one run, so only the selected part of its text is kept.
            if(firstRun == lastRun && firstRun != null) {
                var piece = _tokenizer.PieceFromInline(firstRun);
                if(!piece.IsToken) {
                    piece.Text = Selection.Text;
                }
                pieces.Add(piece);
            }
            else {
                // The walk starts at the first inline when the selection does not start in a run.
                // Otherwise it starts after the first run, and only that run's text forward of the
                // selection start is kept.
                var inline = paragraph.Inlines.FirstInline;
                if(firstRun != null) {
                    var firstPiece = _tokenizer.PieceFromInline(firstRun);
                    if(!firstPiece.IsToken) {
                        firstPiece.Text = this.Selection.Start.GetTextInRun(LogicalDirection.Forward);
                    }
                    pieces.Add(firstPiece);
                    inline = firstRun.NextInline;
                }
                // Collects whole inlines that overlap the selection, up to lastRun; when lastRun is null the walk runs to the
                // paragraph's end, where NextInline yields null. For example, a selection from the
                // middle of run A, across chip B, into run C yields A's tail, then B, then C's
                // head.
                while(inline != lastRun) {
                    if(inline.ElementEnd.CompareTo(Selection.Start) > 0 && inline.ElementStart.CompareTo(Selection.End) < 0) {
                        pieces.Add(_tokenizer.PieceFromInline(inline));
                    }
                    inline = inline.NextInline;
                }
                if(lastRun != null) {
                    var lastPiece = _tokenizer.PieceFromInline(lastRun);
                    if(!lastPiece.IsToken) {
                        lastPiece.Text = this.Selection.End.GetTextInRun(LogicalDirection.Backward);
                    }
                    pieces.Add(lastPiece);
                }
            }

            // The piece list goes under the private format for pasting here; other applications
            // get the whole Text value as plain text.
            var dataObject = new DataObject();
            dataObject.SetData(_clipboardFormatId, pieces);
            dataObject.SetText(Text);
            Clipboard.SetDataObject(dataObject);
        }

        /// <summary>
        /// Returns the encoded form of the current content, or an empty string when the first block
        /// is not a paragraph.
        /// </summary>
        private string PullString()
        {
            var paragraph = Document.Blocks.FirstBlock as Paragraph;
            if(paragraph == null) {
                return "";
            }
            return _tokenizer.TextFromInlines(paragraph.Inlines);
        }

        /// <summary>
        /// Replaces the whole document with one paragraph built from the encoded text; null or
        /// empty text yields an empty paragraph. Clearing the flag at the end writes the rebuilt
        /// content back to Text, so Text ends up in its round-tripped form.
        /// </summary>
        private void PushString(string text)
        {
            IsCodeChangeInProgress = true;
            var paragraph = new Paragraph();
            foreach(var inline in _tokenizer.InlinesFromText(text)) {
                paragraph.Inlines.Add(inline);
            }
            Document.Blocks.Clear();
            Document.Blocks.Add(paragraph);
            IsCodeChangeInProgress = false;
        }

        private void InsertPiece(Tokenizer.Piece piece)
        {
            // Constructing the inline with the caret position inserts it into the document at that
            // point.
            var inline = _tokenizer.InlineFromPiece(piece, CaretPosition);
            CaretPosition = inline.ElementEnd;
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            // Code-driven edits are synced when IsCodeChangeInProgress is cleared, and TextChanged
            // is not raised for them here.
            if(_modifying) {
                return;
            }
            UpdateTextPropertyFromControl();
            base.OnTextChanged(e);
            AdjustPadding();
        }

        // This callback is hooked up only for when the text is set from *outside*, so we do nothing if we are modifying from inside
        private static void TextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Runs for every change to Text, but rebuilds the content only when the value does not
            // come from UpdateTextPropertyFromControl. Rebuilding from the control's own value
            // would replace the inlines while the user types.
            var me = d as TokenizedTextBox;
            var text = e.NewValue as string;
            if(!me.IsUserChangeInProgress) {
                me.PushString(text);
            }
        }

        private void UpdateTextPropertyFromControl()
        {
            // SetCurrentValue updates the value while leaving any binding on Text in place.
            IsUserChangeInProgress = true;
            SetCurrentValue(TextProperty, PullString());
            IsUserChangeInProgress = false;
        }

        private bool IsCodeChangeInProgress
        {
            get
            {
                return _modifying;
            }
            set
            {
                // Clearing the flag performs the sync that OnTextChanged skipped during the code
                // edit.
                _modifying = value;
                if(!_modifying) {
                    UpdateTextPropertyFromControl();
                    AdjustPadding();
                }
            }
        }

        private void AdjustPadding()
        {
            // Text-only content gets a three-unit top padding and content with tokens gets none;
            // Padding is assigned only when it differs.
            if(!ContainsTokens && Padding != _textOnlyPadding) {
                Padding = _textOnlyPadding;
            }
            else if(ContainsTokens && Padding != _tokenPadding) {
                Padding = _tokenPadding;
            }
        }

        // This is only true while the Text property is being updated from the control's content
        private bool IsUserChangeInProgress { get; set; }
    }
}
