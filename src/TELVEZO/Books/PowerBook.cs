using UnityEngine;
using UnityEngine.Events;

namespace TELVEZO.Books
{
    /// <summary>
    /// A book of page spreads: it opens at its current spread, turns one spread forward or back and closes,
    /// telling onBookClosed; only the current spread of an open book shows.
    /// </summary>
    public class PowerBook : MonoBehaviour
    {
        public enum BookState { OPEN, CLOSED }

        public GameObject[] pages;
        public UnityEvent onBookClosed;

        private BookState state = BookState.CLOSED;
        private int currentPage;

        private void Awake()
        {
            ShowPage();
        }

        public BookState GetBookState()
        {
            return state;
        }

        public bool IsFirstPage()
        {
            return currentPage == 0;
        }

        public bool IsLastPage()
        {
            return currentPage >= pages.Length - 1;
        }

        public void OpenBook()
        {
            state = BookState.OPEN;
            ShowPage();
        }

        public void CloseBook()
        {
            state = BookState.CLOSED;
            ShowPage();
            onBookClosed.Invoke();
        }

        public void NextPage()
        {
            if (state == BookState.OPEN && !IsLastPage())
            {
                currentPage++;
                ShowPage();
            }
        }

        public void PrevPage()
        {
            if (state == BookState.OPEN && !IsFirstPage())
            {
                currentPage--;
                ShowPage();
            }
        }

        /// <summary>
        /// Pages have no turning animation here, so the jump is immediate either way.
        /// </summary>
        public void JumpToFirstPage(bool animate)
        {
            currentPage = 0;
            ShowPage();
        }

        private void ShowPage()
        {
            for (int i = 0; i < pages.Length; i++)
            {
                pages[i].SetActive(state == BookState.OPEN && i == currentPage);
            }
        }
    }
}
