/*
 * Turns pages of a PowerBook through VR touches and use. Touching the right side or using the book
 * steps forward, and touching the optional left side steps back. Stepping forward from closed
 * opens the book, and stepping forward from the last page fires onBookReadEvent and closes it.
 * Stepping back from the first page also closes it. The left side is shown only while the book is
 * open, and every close sends the book back to its first page.
 */
using TELVEZO.Books;
using UnityEngine;
using VRTK;

namespace TELVEZO.SurvivalSystem
{
    public class Book : MonoBehaviour
    {
        public GameObject leftSide;
        public GameObject rightSide;

        public UnityEngine.Events.UnityEvent onBookReadEvent;

        protected PowerBook book;

        private void Start()
        {
            book = GetComponentInChildren<PowerBook>();
            // OnDisable does not detach these lambda touch handlers; only the grab, use and ungrab
            // handlers follow enable and disable.
            rightSide.GetComponent<VRTK_InteractableObject>().InteractableObjectTouched += (s, e) => NextPage();

            if (leftSide)
            {
                leftSide.GetComponent<VRTK_InteractableObject>().InteractableObjectTouched += (s, e) => PreviousPage();
                // The left side stays hidden until NextPage opens the book.
                leftSide.SetActive(false);
            }

            // Whenever PowerBook raises onBookClosed, the book jumps back to its first page, so
            // the next opening starts from the beginning.
            book.onBookClosed.AddListener(OnClose);
        }

        private void OnEnable()
        {
            GetComponent<VRTK_InteractableObject>().InteractableObjectGrabbed += BookGrabbed;
            GetComponent<VRTK_InteractableObject>().InteractableObjectUsed += BookUsed;
            GetComponent<VRTK_InteractableObject>().InteractableObjectUngrabbed += BookUngrabbed;
        }

        private void OnDisable()
        {
            GetComponent<VRTK_InteractableObject>().InteractableObjectGrabbed -= BookGrabbed;
            GetComponent<VRTK_InteractableObject>().InteractableObjectUsed -= BookUsed;
            GetComponent<VRTK_InteractableObject>().InteractableObjectUngrabbed -= BookUngrabbed;
        }

        private void BookGrabbed(object sender, InteractableObjectEventArgs e)
        {

        }

        private void BookUsed(object sender, InteractableObjectEventArgs e)
        {
            NextPage();
        }

        private void BookUngrabbed(object sender, InteractableObjectEventArgs e)
        {

        }

        /// <summary>
        /// Both state checks read false when no PowerBook child was found, so the page methods then
        /// skip their page actions.
        /// </summary>
        private bool isBookOpen
        {
            get
            {
                if (book)
                    return book.GetBookState() == PowerBook.BookState.OPEN;
                return false;
            }
        }

        private bool isBookClosed
        {
            get
            {
                if (book)
                    return book.GetBookState() == PowerBook.BookState.CLOSED;
                return false;
            }
        }

        private bool isFirstPage
        {
            get
            {
                if (book) return book.IsFirstPage();
                return false;
            }
        }

        private bool isLastPage
        {
            get
            {
                if (book) return book.IsLastPage();
                return false;
            }
        }

        public void PreviousPage()
        {
            if (isBookOpen)
            {
                // Stepping back from the first page closes the book instead of turning a page.
                if (isFirstPage) 
                {
                    CloseBook();
                }
                else
                {
                    book.PrevPage();
                }
            }
            print("Book Current State " + book.GetBookState());
        }

        public void NextPage()
        {
            print("Book Is Last "+ book.IsLastPage());
            if (isBookClosed)
            {
                book.OpenBook();
                if (leftSide) leftSide.SetActive(true);
            }
            else if (isBookOpen)
            {
                // The read event fires only when moving forward from the last page, and it fires
                // before the book is closed.
                if (isLastPage)
                {
                    BookRead();
                    CloseBook();
                }
                else
                {
                    book.NextPage();
                }
            }
        }

        void CloseBook()
        {
            book.CloseBook();
            if (leftSide) leftSide.SetActive(false);
        }

        private void OnClose()
        {
            book.JumpToFirstPage(false);
        }

        private void BookRead()
        {
            if (onBookReadEvent != null) onBookReadEvent.Invoke();
        }
    }
}
