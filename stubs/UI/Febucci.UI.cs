// Stand-in for Febucci Text Animator (Febucci.UI, Febucci.UI.Core, Febucci.UI.Effects): no letters are
// animated; the text appears at once, and the typewriter's start and showed events still fire.
using UnityEngine;
using UnityEngine.Events;
using TMPro;

namespace Febucci.UI.Core
{
    public static class TAnimBuilder
    {
        // The package builds its database of letter effects here; the stand-in has no effects to register.
        public static void InitializeGlobalDatabase()
        {
        }
    }
}

namespace Febucci.UI.Effects
{
    // The game's files only import this namespace (CinematicController); this makes it exist.
    internal static class NamespaceMarker
    {
    }
}

namespace Febucci.UI
{
    /// <summary>Sits next to the text component; the player below writes the text into it.</summary>
    public class TextAnimator : MonoBehaviour
    {
    }

    /// <summary>
    /// The typewriter. ShowText writes the whole text into the TextMeshProUGUI on the same object and
    /// fires onTypewriterStart, then onTextShowed, at once (the typewriter is over before ShowText
    /// returns). An empty text has nothing to type: it only clears the text.
    /// </summary>
    public class TextAnimatorPlayer : MonoBehaviour
    {
        public UnityEvent onTypewriterStart = new UnityEvent();
        public UnityEvent onTextShowed = new UnityEvent();

        public void ShowText(string text)
        {
            TextMeshProUGUI target = GetComponent<TextMeshProUGUI>();
            if (target != null)
            {
                target.text = text ?? "";
            }
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            onTypewriterStart.Invoke();
            onTextShowed.Invoke();
        }

        // The typewriter has always finished already, so there is nothing left to stop or skip.
        public void StopShowingText()
        {
        }

        public void SkipTypewriter()
        {
        }
    }
}
