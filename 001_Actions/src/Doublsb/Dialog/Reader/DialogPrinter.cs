using UnityEngine;
using UnityEngine.UI;

namespace Doublsb.Dialog.Reader
{
    /// <summary>
    /// Prints a line into a Text a few characters at a time. A rich text tag such as &lt;b&gt; is
    /// shown whole in one go, so it never appears half written.
    /// </summary>
    public class DialogPrinter : MonoBehaviour
    {
        public Text textField;
        /// <summary>Seconds between two steps, in unscaled time so a paused game still prints.</summary>
        public float stepTime = 0.05f;
        public int charactersPerStep = 2;

        private string fullText = string.Empty;
        private int shownLength;
        private float timer;

        public bool isPrinting
        {
            get { return shownLength < fullText.Length; }
        }

        public string FullText
        {
            get { return fullText; }
        }

        /// <summary>
        /// Starts a new line from an empty field; an empty line is finished at once.
        /// </summary>
        public void Print(string text)
        {
            fullText = text ?? string.Empty;
            shownLength = 0;
            timer = 0f;
            Apply();
        }

        /// <summary>
        /// Shows the whole line at once.
        /// </summary>
        public void Complete()
        {
            shownLength = fullText.Length;
            Apply();
        }

        public void Clear()
        {
            Print(string.Empty);
        }

        private void Update()
        {
            if (!isPrinting)
            {
                return;
            }
            timer += Time.unscaledDeltaTime;
            while (timer >= stepTime && isPrinting)
            {
                timer -= stepTime;
                for (int i = 0; i < charactersPerStep && isPrinting; i++)
                {
                    Advance();
                }
            }
            Apply();
        }

        private void Advance()
        {
            // A tag counts as no character: it is skipped over together with the character after it.
            while (shownLength < fullText.Length && fullText[shownLength] == '<')
            {
                int close = fullText.IndexOf('>', shownLength);
                if (close < 0)
                {
                    break;
                }
                shownLength = close + 1;
            }
            if (shownLength < fullText.Length)
            {
                shownLength++;
            }
        }

        private void Apply()
        {
            if (textField != null)
            {
                textField.text = fullText.Substring(0, shownLength);
            }
        }
    }
}
