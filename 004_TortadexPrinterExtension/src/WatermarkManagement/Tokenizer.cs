/*
 * Converts between the encoded string form, lists of pieces, and the WPF inlines of a paragraph.
 * Encoded text is split on a regex built from the token backing strings. Each matched token
 * becomes a chip drawn from TokenTemplate, and the rest becomes plain text, with escape sequences
 * shown in their display form. Going back, each inline's piece maps to its token backing string or
 * to re-escaped text. Each inline carries its Piece as DataContext, which is how PieceFromInline
 * tells chips from plain runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Tortadex.PrinterExtension.WatermarkManagement
{
    public class Tokenizer
    {
        /// <summary>
        /// Serializable so that a list of pieces can be placed on the clipboard.
        /// </summary>
        [Serializable]
        public class Piece
        {
            public string Text { get; set; }
            public bool IsToken { get; set; }
            public string AutomationName { get; set; }
        }

        public ControlTemplate TokenTemplate { get; set; }

        private Regex _regex;
        private IEnumerable<Token> _tokens;
        private Token _escapeToken;

        public Tokenizer(IEnumerable<Token> tokens, Token escapeToken)
        {
            // The escape token is kept out of the token list, so it never becomes a chip. The
            // Where filter is lazy and re-runs each time the list is enumerated.
            _tokens = tokens.Where(token => token != escapeToken);
            _escapeToken = escapeToken;
            _regex = BuildRegex(_tokens, _escapeToken);
        }

        public IEnumerable<Inline> InlinesFromText(string text)
        {
            if(string.IsNullOrEmpty(text)) {
                yield break;
            }
            foreach(var piece in PiecesFromText(text)) {
                var inline = InlineFromPiece(piece);
                yield return inline;
            }
        }

        public IEnumerable<Piece> PiecesFromText(string text)
        {
            // Each backing string is a capturing group, so Split returns matched backing strings
            // as their own elements between the plain stretches. Adjacent matches, or a match at
            // either end, yield empty strings, which become empty plain pieces. For example, 'ab',
            // then one token's backing, then 'c' splits into 'ab', the backing, and 'c'.
            var pieces = _regex.Split(text);

            foreach(var str in pieces) {
                var token = _tokens.FirstOrDefault(x => x.Backing == str);
                if(token != null) {
                    yield return new Piece() { Text = token.Display, IsToken = true, AutomationName = token.AutomationName };
                    continue;
                }
                // An escape backing string matched on its own also lands here and becomes its
                // display string.
                var revised = str.Replace(_escapeToken.Backing, _escapeToken.Display);
                yield return new Piece() { Text = revised, IsToken = false, AutomationName = revised };
            }
        }

        // Replaces the tokens with their reader names
        public string GetTokenizedText(string text)
        {
            var pieces = PiecesFromText(text);
            var sb = new StringBuilder();
            foreach(var piece in pieces) {
                // Tokens without a reader name fall back to their display text.
                if(piece.IsToken && !string.IsNullOrEmpty(piece.AutomationName)) {
                    sb.Append(piece.AutomationName);
                }
                else {
                    sb.Append(piece.Text);
                }
            }
            return sb.ToString();
        }

        // Turns a piece into an inline, with tokens shown through the token template if one is set
        public Inline InlineFromPiece(Piece piece, TextPointer insertPosition = null)
        {
            Inline inline;
            // Without a template, tokens are shown as plain runs bound to the piece's text.
            if(piece.IsToken && TokenTemplate != null) {
                var content = TokenTemplate.LoadContent() as UIElement;
                // A non-null insertPosition makes the constructor insert the inline there; with
                // null, the inline is created unattached.
                inline = new InlineUIContainer(content, insertPosition);
                inline.DataContext = piece;
                inline.BaselineAlignment = System.Windows.BaselineAlignment.Center;
            }
            else {
                inline = new Run("", insertPosition);
                inline.DataContext = piece;
                inline.SetBinding(Run.TextProperty, "Text");
            }
            return inline;
        }

        // This reconstitutes the symbol codes by converting the symbol inlines back to backing tokens
        public string TextFromInlines(IEnumerable<Inline> inlines)
        {
            var sb = new StringBuilder();
            foreach(var inline in inlines) {
                var piece = PieceFromInline(inline);
                var text = TextFromPiece(piece);
                sb.Append(text);
            }
            return sb.ToString();
        }

        public Piece PieceFromInline(Inline inline)
        {
            // Chips return the same Piece object stored as DataContext; every other inline must be
            // a Run, or the cast throws InvalidCastException.
            var piece = inline.DataContext as Piece;
            if(piece != null && piece.IsToken) {
                return piece;
            }
            var text = ((Run)inline).Text;
            return new Piece() { Text = text, IsToken = false, AutomationName = text };
        }

        public string TextFromPiece(Piece piece)
        {
            if(!piece.IsToken) {
                // Reverses the replacement made in PiecesFromText.
                return piece.Text.Replace(_escapeToken.Display, _escapeToken.Backing);
            }
            // Single requires exactly one token with this display string and throws otherwise, so
            // display strings must be unique.
            return _tokens.Single(x => x.Display == piece.Text).Backing;
        }

        public bool ContainsToken(IEnumerable<Inline> inlines)
        {
            foreach(var inline in inlines) {
                var piece = PieceFromInline(inline);
                // Plain text that holds the escape display string also counts.
                if(piece.IsToken || piece.Text.Contains(_escapeToken.Display)) {
                    return true;
                }
            }
            return false;
        }

        private static Regex BuildRegex(IEnumerable<Token> tokens, Token escapeToken)
        {
            var sb = new StringBuilder();
            // Backing strings go into the pattern as written, so regex metacharacters in them act
            // as pattern syntax. The escape group comes first, so where several alternatives match
            // at one position, the escape wins.
            sb.Append("(");
            sb.Append(escapeToken.Backing);
            sb.Append(")");
            foreach(Token token in tokens) {
                sb.Append("|(");
                sb.Append(token.Backing);
                sb.Append(")");
            }
            return new Regex(sb.ToString());
        }
    }
}
