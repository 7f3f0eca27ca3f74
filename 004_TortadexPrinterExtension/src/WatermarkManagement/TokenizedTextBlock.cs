/*
 * Renders a raw string as text block inlines by passing it to a Tokenizer built from the watermark
 * token set and escape token. A new RawText and a new TokenTemplate both clear and rebuild every
 * inline. A template change also raises PropertyChanged through a lock-free event.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Tortadex.PrinterExtension.WatermarkManagement
{
    public class TokenizedTextBlock : TextBlock, INotifyPropertyChanged
    {
        public static readonly DependencyProperty RawTextProperty =
            DependencyProperty.Register("RawText", typeof(string), typeof(TokenizedTextBlock), new PropertyMetadata(null, OnRawTextChanged));

        public string RawText
        {
            get { return (string)GetValue(RawTextProperty); }
            set { SetValue(RawTextProperty, value); }
        }

        public ControlTemplate TokenTemplate {
            get { return _tokenizer.TokenTemplate; }
            set
            {
                _tokenizer.TokenTemplate = value;
                // Rebuilds with the new template before notifying, so listeners already see
                // inlines that use it.
                PushString(RawText);
                _propertyChanged(this, new PropertyChangedEventArgs("TokenTemplate"));
            }
        }

        private static void OnRawTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var tokenText = d as TokenizedTextBlock;
            if (tokenText == null) return;
            var newText = e.NewValue as string;
            tokenText.PushString(newText);
        }

        private void PushString(string text)
        {
            // Clearing first makes each call a full replacement rather than an append.
            Inlines.Clear();
            foreach (Inline inline in _tokenizer.InlinesFromText(text))
            {
                Inlines.Add(inline);
            }
        }

        private Tokenizer _tokenizer = new Tokenizer(WatermarkTokens.AllTokens, WatermarkTokens.EscapeToken);

        /// <summary>
        /// Starts as a no-op handler, so raising the event needs no null check.
        /// </summary>
        private PropertyChangedEventHandler _propertyChanged =
            (o, e) => { };
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // Combines the handler with a snapshot of the field, then swaps it in only if the
                // field still holds that snapshot. If another thread changed it in between, the
                // loop retries with the newer value, so no subscription is lost.
                PropertyChangedEventHandler handler = _propertyChanged;
                PropertyChangedEventHandler previous;
                do
                {
                    previous = handler;
                    PropertyChangedEventHandler newHandler = previous + value;
                    handler = System.Threading.Interlocked.CompareExchange(ref _propertyChanged, newHandler, previous);
                } while (handler != previous);
            }
            remove
            {
                // Removal uses the same compare-and-retry loop, so a concurrent add or remove is
                // not overwritten.
                PropertyChangedEventHandler handler = _propertyChanged;
                PropertyChangedEventHandler previous;
                do
                {
                    previous = handler;
                    PropertyChangedEventHandler newHandler = previous - value;
                    handler = System.Threading.Interlocked.CompareExchange(ref _propertyChanged, newHandler, previous);
                } while (handler != previous);
            }
        }
    }
}
