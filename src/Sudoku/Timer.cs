/*
 * Shows elapsed seconds on a Text as minutes and two-digit seconds.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sudoku
{
    [RequireComponent(typeof(Text))]
    public class Timer : MonoBehaviour
    {
        [SerializeField]
        private Text text;

        public void Show(bool show)
        {
            text.gameObject.SetActive(show);
        }

        public void SetTime(float time)
        {
            text.text = GetFormattedTime(time);
        }

        public static string GetFormattedTime(float time)
        {
            // Both parts truncate: 125.7 gives "2:05" and 3725 gives "62:05", as minutes are
            // neither padded nor split into hours.
            return string.Format("{0}:{1:00}", (int) (time / 60), (int) (time % 60));
        }
    }
}
