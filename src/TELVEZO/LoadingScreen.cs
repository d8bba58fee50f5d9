using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DoozyUI;
using VRTK;

namespace TELVEZO
{
  /// <summary>
  /// Handle loading screens and loading graphics.
  /// </summary>
  public class LoadingScreen : UIScreen
  {
    /// <summary>
    /// The big loading screen object.
    /// </summary>
    public GameObject loadingScreenBig;

    /// <summary>
    /// Small loading screen element.
    /// </summary>
    public GameObject loadingScreenSmall;

    /// <summary>
    /// When set to true fade the view while API calls are pending.
    /// </summary>
    public bool fadeViewOnApiLoad = false;

    /// <summary>
    /// The number of seconds to wait until timing out API call.
    /// </summary>
    float timeOutLength = 12f;

    /// <summary>
    /// Store outgoing api calls, so they can be handled when returning.
    /// </summary>
    List<OutgoingApiCall> outgoingCalls = new List<OutgoingApiCall>();

    /// <summary>
    /// A running coroutine that will time out any api calls.
    /// </summary>
    Coroutine timeOutCallbackCoroutine;
    ScheduledEvent scheduledUnfade;

    VRTK_HeadsetFade headsetFade;
    bool isFaded;
    bool isTransitioning;

    void Awake()
    {
      var canvas = GetComponent<Canvas>();
      canvas.enabled = true;

      // Get or create a child view.
      if (!loadingScreenBig)
      {
        // Unassigned children are found by name containing "big" or "small"; if none match,
        // accessing gameObject throws.
        loadingScreenBig = GetComponentsInChildren<Transform>().FirstOrDefault(t => t.name.ToLower().Contains("big")).gameObject;
      }

      if (!loadingScreenSmall)
      {
        loadingScreenSmall = GetComponentsInChildren<Transform>().FirstOrDefault(t => t.name.ToLower().Contains("small")).gameObject;
      }

      // Every backend result, success or error, counts down the pending calls.
      SingletonInstance<BackendManager>.Instance.OnApiCallbackSuccess += HandleApiCallbackSuccess;
      SingletonInstance<BackendManager>.Instance.OnApiCallbackError += HandleApiCallbackError;

      // Start Both Loading Screens Hidden - They Will Be Displayed Manually.
      loadingScreenBig.SetActive(false);
      loadingScreenSmall.SetActive(false);

      headsetFade = SingletonInstance<GameManager>.Instance.GetComponentInChildren<VRTK_HeadsetFade>();
      // The handler fires when an unfade completes and clears scheduledUnfade, so a new unfade
      // can be scheduled.
      headsetFade.HeadsetUnfadeComplete += UnfadeComplete;

    }

    /// <summary>
    /// Show the loading screen.
    /// </summary>
    public void ShowLoadingBig()
    {
      DebugLogger.Log("Show Loading Big", GetType().Name);
      // Without a VR setup a big panel and tip screen are shown; in a headset the view is faded
      // instead.
      if (SingletonInstance<VRManager>.Instance.currentSetupType == VRSetupType.NONE)
      {
        loadingScreenBig.SetActive(true);
        SingletonInstance<MasterCanvas>.Instance.ShowScreen<TipScreen>(true);
      } else {
        FadeView();
      }
    }

    /// <summary>
    /// Hide the loading screen.
    /// </summary>
    public void HideLoadingBig()
    {
      DebugLogger.Log("Hide Loading Big", GetType().Name);
      loadingScreenBig.SetActive(false);
      UnfadeView();
    }

    /// <summary>
    /// Fade the View.
    /// </summary>
    public void FadeView()
    {
      // Cancelling a pending unfade stops a recent hide from clearing a fade that was just asked
      // for again.
      if (scheduledUnfade != null)
      {
        ScheduleManager.Cancel(ref scheduledUnfade);
      }

      Fade();
    }

    private void UnfadeComplete(object sender, HeadsetFadeEventArgs e)
    {
      scheduledUnfade = null;
    }


    /// <summary>
    /// Unfade the view after a delay.
    /// </summary>
    public void UnfadeView()
    {
      if (scheduledUnfade == null)
      {
        // Only one unfade is pending at a time; repeat calls within the 2 second delay do not push
        // it back.
        scheduledUnfade = ScheduleManager.Schedule(2f, Unfade);
      }
    }

    void Fade()
    {
      DebugLogger.Log("Fade Screen ", GetType().Name);
      if (headsetFade && !headsetFade.IsFaded() && !headsetFade.IsTransitioning())
      {
        // A duration of zero makes the fade to black immediate; it is skipped if already faded or
        // mid-transition.
        headsetFade.Fade(Color.black, 0f);
      }
    }

    void Update()
    {
      if (headsetFade)
      {
        isFaded = headsetFade.IsFaded();
        isTransitioning = headsetFade.IsTransitioning();
      }
    }

    void Unfade()
    {
      DebugLogger.Log("Unfade Screen ", GetType().Name);
      // If the view is mid-transition when the delay ends, no unfade happens and nothing retries.
      if (headsetFade && headsetFade.IsFaded() && !headsetFade.IsTransitioning())
      {
        headsetFade.Unfade(2f);
      }
    }

    /// <summary>
    /// Show the loading screen.
    /// </summary>
    public void ShowLoadingSmall()
    {
      loadingScreenSmall.SetActive(true);

      if (fadeViewOnApiLoad)
      {
        FadeView();
      }
    }

    /// <summary>
    /// Hide the loading screen.
    /// </summary>
    public void HideLoadingSmall()
    {
      loadingScreenSmall.SetActive(false);

      if (fadeViewOnApiLoad)
      {
        UnfadeView();
      }
    }

    /// <summary>
    /// Tracks outgoing API calls by method.
    /// </summary>
    /// <param name="method">API method.</param>
    public void ShowApiLoadingScreen(APIMethod method)
    {
      DebugLogger.Log("Show Api Loading " + method, string.Empty);

      ShowLoadingSmall();

      // Track the outgoing call. Successes and errors
      // will invoke a callback to trigger this object
      // to hide the loading screen.
      outgoingCalls.Add(new OutgoingApiCall()
      {
        method = method,
        time = Time.time
      });

      // One coroutine serves every pending call; it ends by itself once the list is empty.
      if (timeOutCallbackCoroutine == null)
      {
        timeOutCallbackCoroutine = StartCoroutine(OutgoingApiTimeoutCallback());
      }
    }

    /// <summary>
    /// Clear outgoing API calls.
    /// </summary>
    public void HandleApiCallbackSuccess(APIMethod method, string details)
    {
      RemoveApiCall(method);
    }

    /// <summary>
    /// Hide the loading screen because the API has
    /// completed.
    /// </summary>
    /// <param name="method">API method.</param>
    void HandleApiCallbackError(APIMethod method, string details)
    {
      RemoveApiCall(method);
    }

    /// <summary>
    /// Hide the loading screen because the API has
    /// completed.
    /// </summary>
    /// <param name="method">API method.</param>
    void RemoveApiCall(APIMethod method)
    {
      DebugLogger.Log("Hide Api Loading " + method, string.Empty);

      // Find matching / similar API calls.
      var pendingCalls = outgoingCalls.FindAll(i => i.method == method);

      // Of the similar API calls, get the latest.
      OutgoingApiCall latestCall = null;
      for (int i = 0; i < pendingCalls.Count; i++)
      {
        // Only the newest matching record is removed, so the oldest of several same-method calls
        // stays pending longest.
        if (latestCall != null && pendingCalls[i].time > latestCall.time)
        {
          latestCall = pendingCalls[i];
        }
        else if (latestCall == null)
        {
          latestCall = pendingCalls[i];
        }
      }

      // When nothing matches, latestCall is null and Remove changes nothing, but the empty list
      // check below still hides the spinner.
      outgoingCalls.Remove(latestCall);

      if (outgoingCalls.Count == 0)
      {
        // Hide the small loading screen.
        HideLoadingSmall();
      }

      string remainingCalls = "Remaining API Calls: ";

      // List the calls still outstanding.
      foreach (var call in outgoingCalls)
      {
        remainingCalls += call.method.ToString() + " ";
      }

      DebugLogger.Log(remainingCalls, string.Empty);
    }

    /// <summary>
    /// If an API call goes awol - log it as timed out.
    /// </summary>
    IEnumerator OutgoingApiTimeoutCallback()
    {
      while (outgoingCalls.Count > 0)
      {
        for (int i = 0; i < outgoingCalls.Count; i++)
        {
          // A call over 12 seconds old is logged every second until answered; it is never removed,
          // so the spinner stays.
          if (Time.time > outgoingCalls[i].time + timeOutLength)
          {
            DebugLogger.LogError("API Call " + outgoingCalls[i].method.ToString() + " Timed Out", GetType().Name);
          }
        }

        yield return new WaitForSeconds(1f);
      }

      timeOutCallbackCoroutine = null;
    }

    private void OnValidate()
    {
      // Both flags are forced off in the editor, so Awake always runs at load and the backend
      // handlers get registered.
      startHidden = false;
      if (GetComponent<UIElement>())
      {
        GetComponent<UIElement>().startHidden = false;
      }
    }
  }

  /// <summary>
  /// Informs the loading screen that a call has be pushed to backend manager.
  /// </summary>
  public class OutgoingApiCall
  {
    /// <summary>
    /// The API method called.
    /// </summary>
    public APIMethod method;

    /// <summary>
    /// The time the record was made.
    /// </summary>
    public float time;
  }
}
