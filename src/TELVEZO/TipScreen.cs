/*
 * Shows one news tip per display, taken in order from a queue that is refilled from GameData's
 * news items of type Tip whenever it runs empty. The tip is written to whichever TextMeshPro and
 * legacy text fields exist, and the screen hides itself ten seconds later.
 */
namespace TELVEZO
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using TMPro;
    using UnityEngine.UI;
    public class TipScreen : UIScreen
    {
        public TMP_Text textMeshText;
        public Text uguiText;
        Queue<TitleNewsBase> tips = new Queue<TitleNewsBase>();
        /// <summary>
        /// Cached and reused, so each show waits the same ten seconds without allocating a new wait
        /// object.
        /// </summary>
        WaitForSeconds tipDisplayInterval = new WaitForSeconds(10.0f);

        void Awake()
        {
            if (!textMeshText)
            {
                textMeshText = GetComponentInChildren<TMP_Text>();
            }

            if (!uguiText)
            {
                uguiText = GetComponentInChildren<Text>();
            }
        }
        protected override void OnShow()
        {
            if (tips.Count == 0)
            {
                // An empty queue is refilled from the news first, so this show already has a tip.
                SingletonInstance<GameData>.Instance.gameNews.ForEach(n =>
                {
                    if (n.type == TitleNewsType.Tip)
                    {
                        tips.Enqueue(n);
                    }
                });
            }
            if (tips.Count > 0)
            {
                // For example, with three tips in the news, successive shows display tips one, two
                // and three, and the fourth show refills the queue and starts over.
                var tip = tips.Dequeue();
                if(textMeshText)
                {
                textMeshText.text  =tip.text;
                }
                if(uguiText)
                {
                uguiText.text  =tip.text;
                }
                StartCoroutine(HideTip());
            }
            else
            {
                // With no tip in the news the screen hides at once.
                Hide();
            }
        }

        IEnumerator HideTip()
        {
            yield return tipDisplayInterval;
            Hide();
        }
    }
}
