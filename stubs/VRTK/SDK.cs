// Stand-in for VRTK's SDK layer: the SDK manager and its loaded setup, SDK descriptions, bases and fallbacks, device finder, logger.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace VRTK
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class SDK_DescriptionAttribute : Attribute
    {
        public readonly string prettyName, symbol, vrDeviceName, buildTargetGroup;
        public readonly int index;

        public SDK_DescriptionAttribute(string prettyName, string symbol, string vrDeviceName, string buildTargetGroup, int index = 0)
        {
            this.prettyName = prettyName; this.symbol = symbol; this.vrDeviceName = vrDeviceName; this.buildTargetGroup = buildTargetGroup; this.index = index;
        }

        /// Copies the description of the same index from another SDK class (a system's parts share its description).
        public SDK_DescriptionAttribute(Type copyFrom, int index = 0)
            : this(copyFrom.GetCustomAttributes<SDK_DescriptionAttribute>(false).First(d => d.index == index), index) { }

        SDK_DescriptionAttribute(SDK_DescriptionAttribute d, int index) : this(d.prettyName, d.symbol, d.vrDeviceName, d.buildTargetGroup, index) { }
    }

    public abstract class SDK_BaseSystem : ScriptableObject
    {
        public abstract bool IsDisplayOnDesktop();
        public abstract bool ShouldAppRenderWithLowResources();
        public abstract void ForceInterleavedReprojectionOn(bool force);
    }

    public abstract class SDK_BaseHeadset : ScriptableObject { }
    public abstract class SDK_BaseBoundaries : ScriptableObject { }

    public abstract class SDK_BaseController : ScriptableObject
    {
        public enum ControllerHand { None, Left, Right }
        public enum ControllerElements { AttachPoint }
    }

    /// What an SDK with no device of its own answers: nothing on the desktop, full resources, no reprojection.
    public class SDK_FallbackSystem : SDK_BaseSystem
    {
        public override bool IsDisplayOnDesktop() => false;
        public override bool ShouldAppRenderWithLowResources() => false;
        public override void ForceInterleavedReprojectionOn(bool force) { }
    }

    public class SDK_FallbackHeadset : SDK_BaseHeadset { }
    public class SDK_FallbackController : SDK_BaseController { }
    public class SDK_FallbackBoundaries : SDK_BaseBoundaries { }

    /// An SDK class found with one of its descriptions.
    public sealed class VRTK_SDKInfo
    {
        public Type type;
        public SDK_DescriptionAttribute description;
    }

    /// One rig the manager can load: the play area (boundaries), the headset, and each controller's tracked object and model.
    public class VRTK_SDKSetup : MonoBehaviour
    {
        public GameObject actualBoundaries, actualHeadset, actualLeftController, actualRightController, modelAliasLeftController, modelAliasRightController;
    }

    /// Loads one of its setups (the first, on enable, when autoLoadSetup) and holds the controllers' script aliases.
    public class VRTK_SDKManager : MonoBehaviour
    {
        public sealed class LoadedSetupChangeEventArgs : EventArgs { public VRTK_SDKSetup previousSetup, currentSetup; }
        public delegate void LoadedSetupChangeEventHandler(VRTK_SDKManager sender, LoadedSetupChangeEventArgs e);

        static VRTK_SDKManager found;
        public static VRTK_SDKManager instance => found ? found : (found = FindObjectOfType<VRTK_SDKManager>());

        public static IReadOnlyList<VRTK_SDKInfo> AvailableSystemSDKInfos => Infos(typeof(SDK_BaseSystem));
        public static IReadOnlyList<VRTK_SDKInfo> AvailableHeadsetSDKInfos => Infos(typeof(SDK_BaseHeadset));
        public static IReadOnlyList<VRTK_SDKInfo> AvailableControllerSDKInfos => Infos(typeof(SDK_BaseController));
        public static IReadOnlyList<VRTK_SDKInfo> AvailableBoundariesSDKInfos => Infos(typeof(SDK_BaseBoundaries));

        static List<VRTK_SDKInfo> Infos(Type baseType) => typeof(VRTK_SDKManager).Assembly.GetTypes()
            .Where(t => !t.IsAbstract && baseType.IsAssignableFrom(t))
            .SelectMany(t => t.GetCustomAttributes<SDK_DescriptionAttribute>(false).Select(d => new VRTK_SDKInfo { type = t, description = d }))
            .ToList();

        public VRTK_SDKSetup[] setups;
        public bool autoLoadSetup = true;
        public GameObject scriptAliasLeftController, scriptAliasRightController;
        public VRTK_SDKSetup loadedSetup { get; private set; }
        public event LoadedSetupChangeEventHandler LoadedSetupChanged;

        public static VRTK_SDKSetup GetLoadedSDKSetup() => instance ? instance.loadedSetup : null;

        void OnEnable()
        {
            if (autoLoadSetup && !loadedSetup && setups.Length > 0) LoadSDKSetup(setups[0]);
        }

        /// Deactivates the loaded setup, activates the given one (null unloads) and tells the controllers their models are there.
        public void LoadSDKSetup(VRTK_SDKSetup setup)
        {
            var previous = loadedSetup;
            if (previous) previous.gameObject.SetActive(false);
            loadedSetup = setup;
            if (setup) setup.gameObject.SetActive(true);
            LoadedSetupChanged?.Invoke(this, new LoadedSetupChangeEventArgs { previousSetup = previous, currentSetup = setup });
            foreach (var controller in FindObjectsOfType<VRTK_ControllerEvents>()) controller.ModelReady();
        }
    }

    public static class VRTK_DeviceFinder
    {
        public static Transform PlayAreaTransform() => Part(s => s.actualBoundaries);
        public static Transform HeadsetTransform() => Part(s => s.actualHeadset);

        public static GameObject GetControllerLeftHand(bool actual = false) => actual ? Part(s => s.actualLeftController)?.gameObject : Alias(m => m.scriptAliasLeftController);
        public static GameObject GetControllerRightHand(bool actual = false) => actual ? Part(s => s.actualRightController)?.gameObject : Alias(m => m.scriptAliasRightController);

        /// Which hand the object is, or is part of: the script alias, the tracked controller or its model.
        public static SDK_BaseController.ControllerHand GetControllerHand(GameObject controller)
        {
            if (!controller) return SDK_BaseController.ControllerHand.None;
            if (Within(controller, GetControllerLeftHand(), GetControllerLeftHand(true), Part(s => s.modelAliasLeftController)?.gameObject)) return SDK_BaseController.ControllerHand.Left;
            if (Within(controller, GetControllerRightHand(), GetControllerRightHand(true), Part(s => s.modelAliasRightController)?.gameObject)) return SDK_BaseController.ControllerHand.Right;
            return SDK_BaseController.ControllerHand.None;
        }

        static bool Within(GameObject obj, params GameObject[] roots) => roots.Any(r => r && obj.transform.IsChildOf(r.transform));

        static Transform Part(Func<VRTK_SDKSetup, GameObject> part)
        {
            var setup = VRTK_SDKManager.GetLoadedSDKSetup();
            var g = setup ? part(setup) : null;
            return g ? g.transform : null;
        }

        static GameObject Alias(Func<VRTK_SDKManager, GameObject> alias)
        {
            var m = VRTK_SDKManager.instance;
            return m ? alias(m) : null;
        }
    }

    /// A controller known by its hand: its script alias, tracked object and model in the loaded setup.
    public class VRTK_ControllerReference
    {
        public readonly SDK_BaseController.ControllerHand hand;
        readonly GameObject given;

        VRTK_ControllerReference(GameObject controller) { given = controller; hand = VRTK_DeviceFinder.GetControllerHand(controller); }

        public static VRTK_ControllerReference GetControllerReference(GameObject controller) => new VRTK_ControllerReference(controller);

        public GameObject scriptAlias => hand == SDK_BaseController.ControllerHand.Left ? VRTK_DeviceFinder.GetControllerLeftHand() : hand == SDK_BaseController.ControllerHand.Right ? VRTK_DeviceFinder.GetControllerRightHand() : given;
        public GameObject actual => hand == SDK_BaseController.ControllerHand.Left ? VRTK_DeviceFinder.GetControllerLeftHand(true) : hand == SDK_BaseController.ControllerHand.Right ? VRTK_DeviceFinder.GetControllerRightHand(true) : null;

        public GameObject model
        {
            get
            {
                var setup = VRTK_SDKManager.GetLoadedSDKSetup();
                if (!setup) return null;
                return hand == SDK_BaseController.ControllerHand.Left ? setup.modelAliasLeftController : hand == SDK_BaseController.ControllerHand.Right ? setup.modelAliasRightController : null;
            }
        }
    }

    public static class VRTK_SDK_Bridge
    {
        /// Path of an element inside a controller model: the stand-in models name each element's child after it.
        public static string GetControllerElementPath(SDK_BaseController.ControllerElements element, SDK_BaseController.ControllerHand hand) => element.ToString();
    }

    public static class VRTK_Logger
    {
        public enum CommonMessageKeys { REQUIRED_COMPONENT_MISSING_FROM_SCENE }

        /// <summary>
        /// The key is ignored and every key gives the same fixed format filled from the parameters,
        /// whereas VRTK looks the message text up by its key; the format has three placeholders, so
        /// fewer than three parameters make string.Format throw.
        /// </summary>
        public static string GetCommonMessage(CommonMessageKeys key, params object[] parameters) =>
            string.Format("{0} requires the {1} to be present in the scene{2}", parameters);

        public static void Warn(string message) => Debug.LogWarning(message);
    }
}
