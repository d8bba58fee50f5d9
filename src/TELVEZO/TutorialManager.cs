using System;
using System.Linq;
using UnityEngine;

namespace TELVEZO
{
    /// <summary>
    /// Runs the tutorial: the TutorialSteps directly under it in stepIndex order, one shown at a time, or those
    /// directly under a named section (a child object of that name), which the main tutorial leaves out. Whether the
    /// tutorial was finished is kept in PlayerPrefs.
    /// </summary>
    public class TutorialManager : SingletonInstance<TutorialManager>
    {
        const string FinishedKey = "tutorialFinished";

        TutorialStep[] steps = new TutorialStep[0];
        int currentStep = -1;
        Action onFinished;

        public bool isTutorialFinished
        {
            get { return PlayerPrefs.GetInt(FinishedKey, 0) == 1; }
            set { PlayerPrefs.SetInt(FinishedKey, value ? 1 : 0); }
        }

        public void StartTutorial(Action onFinished)
        {
            this.onFinished = onFinished;
            Run(transform);
        }

        /// <summary>
        /// Runs the steps under the child object named sectionName, if there is one.
        /// </summary>
        public void StartTutorialSection(string sectionName)
        {
            var section = transform.Find(sectionName);
            if (section)
            {
                onFinished = null;
                Run(section);
            }
        }

        void Run(Transform root)
        {
            steps = root.GetComponentsInChildren<TutorialStep>(true).Where(s => s.transform.parent == root).OrderBy(s => s.stepIndex).ToArray();
            foreach (var step in steps)
            {
                step.gameObject.SetActive(false);
            }
            currentStep = -1;
            DebugLogger.Log("Tutorial " + root.name + " started", GetType().Name);
            EventManager.ExecuteEvent(GameEventType.OnTutorialDidStart.ToString());
            NextStep();
        }

        /// <summary>
        /// Hides the current step and shows the next; after the last step the tutorial is finished.
        /// </summary>
        public void NextStep()
        {
            if (currentStep >= 0 && currentStep < steps.Length)
            {
                steps[currentStep].gameObject.SetActive(false);
            }
            currentStep++;
            if (currentStep < steps.Length)
            {
                steps[currentStep].gameObject.SetActive(true);
                steps[currentStep].Initialize();
                steps[currentStep].ShowStep();
                return;
            }
            if (currentStep > steps.Length)
            {
                return;
            }
            isTutorialFinished = true;
            EventManager.ExecuteEvent(GameEventType.OnTutorialDidEnd.ToString());
            var callback = onFinished;
            onFinished = null;
            if (callback != null)
            {
                callback();
            }
        }
    }
}
