/*
 * Keeps a state for each note Text, where index i holds digit i+1, and turns each state into a
 * UIDesignHelper colour. Public methods take the digit as a string, map it to an index and route
 * every change through ChangeNoteState, which recolours at once or tweens with DOTween while the
 * note reads as Transition. The state array is built in OnEnable, so other members need the
 * component to have been enabled first.
 */
using System.Collections.Generic;
using System.Text;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Sudoku
{
    public class Notes : MonoBehaviour
    {
        public const string PREFAB_PATH = "Prefabs/Notes";
        private const float NOTES_DELAY = 0.2f;
        private const float NOTES_DURATION = 1.5f;

        /// <summary>
        /// OnEnable sizes the state array from this count, so index i here and in
        /// currentNotesStates name the same note.
        /// </summary>
        public List<Text> notes;

        /// <summary>
        /// Shared by Data and DataToRestore, and each clears it first.
        /// </summary>
        private readonly StringBuilder notesData = new StringBuilder();
        /// <summary>
        /// Rebuilt in OnEnable with every entry Disabled, so each enable forgets earlier states
        /// while the Text colours stay as they were.
        /// </summary>
        private NoteState[] currentNotesStates;

        /// <summary>
        /// Joins the text of Visible, Highlighted and still-fading notes in index order, e.g. shown
        /// 2 and 7 give "27" when those Texts hold their digits.
        /// </summary>
        public string Data
        {
            get
            {
                notesData.Clear();

                for (var index = 0; index < notes.Count; index++)
                {
                    if (currentNotesStates[index] != NoteState.Disabled && currentNotesStates[index] != NoteState.Hidden)
                    {
                        notesData.Append(notes[index].text);
                    }
                }

                return notesData.ToString();
            }
        }

        /// <summary>
        /// Joins only Hidden notes, the ones Hide put away and Restore can bring back.
        /// </summary>
        public string DataToRestore
        {
            get
            {
                notesData.Clear();

                for (var index = 0; index < notes.Count; index++)
                {
                    if (currentNotesStates[index] == NoteState.Hidden)
                    {
                        notesData.Append(notes[index].text);
                    }
                }

                return notesData.ToString();
            }
        }

        /// <summary>
        /// Hidden notes and notes still fading in also count.
        /// </summary>
        public bool HasAnyNumber
        {
            get
            {
                for (var index = 0; index < notes.Count; index++)
                {
                    if (currentNotesStates[index] != NoteState.Disabled)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Reads only the first character: "5" gives 4, "0" gives -1 and "12" gives 0.
        /// </summary>
        private static int ParseIndex(string number)
        {
            return number[0] - '0' - 1;
        }

        public bool HasNumber(string number)
        {
            var i = ParseIndex(number);

            return currentNotesStates[i] != NoteState.Disabled || currentNotesStates[i] == NoteState.Highlighted;
        }

        public void Remove(string number)
        {
            ChangeNoteState(NoteState.Disabled, ParseIndex(number));
        }

        /// <summary>
        /// Each enabled note takes the Invisible colour, then fades to Visible
        /// after baseDelay + 0.2 s over 1.5 s. With the default that is a 1.2 s delay. Until the
        /// tween completes the note reads as Transition, and a later change completes it first.
        /// </summary>
        public void FadeIn(float baseDelay = 1)
        {
            for (var index = 0; index < notes.Count; index++)
            {
                if (currentNotesStates[index] != NoteState.Disabled)
                {
                    ChangeNoteState(NoteState.Visible, index, true, baseDelay + NOTES_DELAY);
                }
            }
        }

        /// <summary>
        /// Any present note, Hidden or Highlighted included, turns Disabled, and a Disabled one
        /// turns Visible, both without animation.
        /// </summary>
        public void Click(string number)
        {
            var i = ParseIndex(number);

            if (i >= 0)
            {
                ChangeNoteState(currentNotesStates[i] != NoteState.Disabled ? NoteState.Disabled : NoteState.Visible, i);
            }
        }

        /// <summary>
        /// Only a note that still holds the digit, such as a Hidden one, is shown again.
        /// </summary>
        public void Restore(string number)
        {
            var i = ParseIndex(number);

            if (i >= 0 && currentNotesStates[i] != NoteState.Disabled)
            {
                ChangeNoteState(NoteState.Visible, i);
            }
        }

        public void Clear()
        {
            for (var index = 0; index < notes.Count; index++)
            {
                ChangeNoteState(NoteState.Disabled, index);
            }
        }

        /// <summary>
        /// The matching present note becomes Highlighted and every other present one, Hidden
        /// included, turns Visible; with "0" the index is -1, so all present notes turn Visible.
        /// </summary>
        public void HighlightNumber(string number)
        {
            var i = ParseIndex(number);

            for (var index = 0; index < notes.Count; index++)
            {
                if (currentNotesStates[index] != NoteState.Disabled)
                {
                    ChangeNoteState(index == i ? NoteState.Highlighted : NoteState.Visible, index);
                }
            }
        }

        public void UnhighlightNumber()
        {
            for (var index = 0; index < notes.Count; index++)
            {
                if (currentNotesStates[index] == NoteState.Highlighted)
                {
                    ChangeNoteState(NoteState.Visible, index);
                }
            }
        }

        /// <summary>
        /// Zeroing both offsets puts the rect's edges exactly on its anchors.
        /// </summary>
        private void OnEnable()
        {
            transform.localScale = Vector3.one;
            ((RectTransform)transform).offsetMin = Vector2.zero;
            ((RectTransform)transform).offsetMax = Vector2.zero;

            currentNotesStates = new NoteState[notes.Count];
            UIDesignHelper.ColorsUpdated.AddListener(UpdateCurrentColor);
        }

        private void OnDisable()
        {
            UIDesignHelper.ColorsUpdated.RemoveListener(UpdateCurrentColor);
        }

        /// <summary>
        /// Running tweens are completed with callbacks first so OnComplete stores their target
        /// state; a note still in Transition has no colour and would log an error and turn black.
        /// </summary>
        private void UpdateCurrentColor()
        {
            for (var index = 0; index < notes.Count; index++)
            {
                if (currentNotesStates[index] == NoteState.Transition)
                {
                    DOTween.Complete(notes[index], true);
                }

                notes[index].color = GetColorForState(currentNotesStates[index]);
            }
        }

        /// <summary>
        /// Without animation, colour and state change together. With animation, the note jumps to
        /// the colour of transitFromState at once and reads as Transition, and newState is stored
        /// only when the tween completes after delay seconds.
        /// </summary>
        private void ChangeNoteState(NoteState newState, int i, bool animated = false, float delay = 1, NoteState transitFromState = NoteState.Disabled)
        {
            // Completing a running tween first lets its OnComplete write its own state now, so it
            // cannot overwrite the new state later.
            if (currentNotesStates[i] == NoteState.Transition)
            {
                DOTween.Complete(notes[i], true);
            }

            if (!animated)
            {
                notes[i].color = GetColorForState(newState);
                currentNotesStates[i] = newState;
            }
            else
            {
                notes[i].color = GetColorForState(transitFromState);
                currentNotesStates[i] = NoteState.Transition;

                // SetTarget ties the tween to the Text so DOTween.Complete(notes[i]) can find it.
                DOTween.To(() => notes[i].color,
                        x => notes[i].color = x,
                        GetColorForState(newState),
                        NOTES_DURATION)
                    .SetEase(Ease.OutQuint)
                    .SetDelay(delay)
                    .SetTarget(notes[i])
                    .OnComplete(() => { currentNotesStates[i] = newState; });
            }
        }

        /// <summary>
        /// Transition has no case, so callers complete tweens before asking for a state's colour.
        /// </summary>
        private static Color GetColorForState(NoteState state)
        {
            switch (state)
            {
                case NoteState.Disabled:
                case NoteState.Hidden:
                    return UIDesignHelper.Invisible;

                case NoteState.Visible:
                    return UIDesignHelper.NormalGrey;

                case NoteState.Highlighted:
                    return UIDesignHelper.HighlightText;
            }

            Debug.LogError("There is no color for NoteState." + state);
            return Color.black;
        }

        /// <summary>
        /// Present notes become invisible but are remembered; Disabled notes are left alone.
        /// </summary>
        public void Hide()
        {
            for (var index = 0; index < notes.Count; index++)
            {
                if (currentNotesStates[index] != NoteState.Disabled)
                {
                    ChangeNoteState(NoteState.Hidden, index);
                }
            }
        }

        /// <summary>
        /// Transition is set only by ChangeNoteState while a tween runs.
        /// </summary>
        private enum NoteState
        {
            Disabled,
            Visible,
            Transition,
            Highlighted,
            Hidden
        }
    }
}
