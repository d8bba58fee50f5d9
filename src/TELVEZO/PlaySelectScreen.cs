namespace TELVEZO
{
    using DoozyUI;
    using UnityEngine;
    using UnityEngine.UI;
    /// <summary>
    /// Play menu; unlike the main menu, its buttons are only shown or hidden here and get no
    /// listeners or name lookup.
    /// </summary>
    public class PlaySelectScreen : UIScreen
    {
        [Header("Sub Settings")]
        public bool showLevelSelectOption; //make true for to show
        public Button playButton;
        /// <summary>
        /// When false, the play button label is left as authored.
        /// </summary>
        public bool changePlayToContinueWhenHasSavedGame;
        public Button newGameButton; //hide if no Saved game
        public Button continueGameButton; // hide if Saved game
        public Button loadGameButton; // hide if no Saved game
        public Button selectLevelbutton; //hide if show false
 

        protected override void OnShow()
        {
            SingletonInstance<SaveManager>.Instance.HasSavedGame(
                hasSavedGame =>
                {
                    DebugLogger.Log("PlaySelect OnShow  hasSaved " + hasSavedGame, string.Empty);

                    //check play button text display
                    if (playButton && changePlayToContinueWhenHasSavedGame)
                    {
                        var playComponent = playButton.GetComponentInChildren<Text>();
                        if (playComponent)
                        {
                            playComponent.text = hasSavedGame ? "CONTINUE" : "PLAY";
                        }
                        else
                        {
                            var playTMP = playButton.GetComponentInChildren<TMPro.TMP_Text>();
                            if(playTMP)
                            {
                                playTMP.text = hasSavedGame ? "CONTINUE" : "PLAY";
                            }  
                        }
                    }


                    //set the buttons
                    if (newGameButton)
                    {
                        // New game, and load, appear only with a save; continue appears only
                        // without one, so exactly one of those paths is offered.
                        newGameButton.gameObject.SetActive(hasSavedGame); //show new game button only if has saved
                    }
                     DebugLogger.Log("Current Save " + SingletonInstance<SaveManager>.Instance.currentSaveGame.GetDebugString(), string.Empty);
                    if (continueGameButton)
                    {
                        continueGameButton.gameObject.SetActive(!hasSavedGame); //hide continue button if hasSaved
                    }
                    if (loadGameButton)
                    {
                        loadGameButton.gameObject.SetActive(hasSavedGame); //hide load button if not hasSaved
                    }
                    if (selectLevelbutton)
                    {
                        selectLevelbutton.gameObject.SetActive(showLevelSelectOption); // make other option for  future big games
                    }
                }
            );  
         
        }
    }
}
