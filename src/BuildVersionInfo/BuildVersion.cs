/*
 * Keeps a persistent singleton that loads the build info in Awake and, once application
 * initialization has happened, adds a BuildVersionGUI label to its own object when display is
 * allowed. Display is allowed for development builds, or when the remote parameter
 * DISPLAY_BUILD_INFO is true. The handler also runs on every Refresh event, so a later change to
 * the remote parameter can still add the label.
 */
using UnityEngine;

namespace BuildVersionInfo
{
    public class BuildVersion : MonoBehaviourSingleton<BuildVersion>
    {
        public BuildInfoDefinition BuildInfo { get; private set; }

        protected override void Awake()
        {
            base.Awake();

            BuildInfo = BuildInfoDataManager.LoadBuildInfo();

            if (ApplicationInitialization.IsInitialized)
            {
                HandleInitializedEvent();
            }
            else
            {
                ApplicationInitialization.InitializedEvent += HandleInitializedEvent;
            }
            
            ApplicationInitialization.Refresh += HandleInitializedEvent;
        }

        private void OnDestroy()
        {
            ApplicationInitialization.InitializedEvent -= HandleInitializedEvent;
            ApplicationInitialization.Refresh -= HandleInitializedEvent;
        }

        /// <summary>
        /// Dev build or remote param to show. 
        /// </summary>
        private bool CanDisplayBuildInformation()
        {
            return BuildInfo != null && (
                BuildInfo.BuildType == BuildInfoType.DEVELOPMENT ||
                PluginManagerUtil.GetRemoteParamBool(RemoteParamName.DISPLAY_BUILD_INFO, false)
                );
        }

        private void HandleInitializedEvent()
        {
            // Only the one-time initialization event is dropped here; Refresh stays subscribed
            // until OnDestroy.
            ApplicationInitialization.InitializedEvent -= HandleInitializedEvent;

            // Checking for an existing component keeps repeated Refresh calls from adding a second
            // label.
            if (CanDisplayBuildInformation() && gameObject.GetComponent<BuildVersionGUI>() == null)
            {

                gameObject.AddComponent<BuildVersionGUI>();
            }
        }
    }
}
