/*
 * Measures frame rate, frame time and memory use at runtime, and can show them with fixed device
 * details on a debug canvas. Awake seeds the FPS baseline and takes a first memory reading. Start
 * schedules UpdateFPS and CalculateMemoryUse every frequency seconds and GetTemperatures every 20
 * seconds, then builds the GUI if either display flag is on. Update records frame time each frame
 * and, once the GUI exists, applies visibility and dock changes and rewrites the live texts.
 * Public fields keep the latest readings for other components, and Reset fires after each FPS
 * sample.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Advertisements;
using UnityEngine.Profiling;


namespace dalvara.RTO {
	public class RealTimeProfiler : MonoBehaviour {

		/// <summary>
		/// This value is read only in Start, so changing it later does not change the sampling
		/// interval.
		/// </summary>
		[Tooltip("Frequency is the amount of time in seconds to evaluate the need of change. So we measure FPS and memory based on that number and it`s also used to call our optimizators")]
		public float frequency = 1;

        [Tooltip("Show hardware Data")]
        public bool showHardwareInfo = false;
        [Tooltip("Display some data related to performance")]
        public bool showPerformanceData = true;

        [Tooltip("Where to Dock hardware Window")]
        public LayoutDock hardwareInfoDock = LayoutDock.UPLEFT;
        [Tooltip("Where to Performance Window")]
        public LayoutDock performanceDataDock = LayoutDock.UPRIGHT;

        /// <summary>
        /// Starts at 30, so the first UpdateFPS stores 30 in lastFPS.
        /// </summary>
        [HideInInspector]
        public float FPS = 30;
		[HideInInspector]
		public float lastFPS;
		[HideInInspector]
		public float SPF;
		[HideInInspector]
		public float lastSPF;
		/// <summary>
		/// The mean of this frame's and the previous frame's deltaTime.
		/// </summary>
		[HideInInspector]
		public float averageSPF;
		[HideInInspector]
		public float batteryTemperature;

		/// <summary>
		/// Despite the name, this is a fraction from 0 to 1; the GUI multiplies it by 100 when
		/// showing it.
		/// </summary>
		[HideInInspector]
		public float monoMemoryPercent;
		[HideInInspector]
		public long allocatedMonoMemory;
		[HideInInspector]
		public long totalMonoHeapSize;

		[HideInInspector]
		public float unityMemoryPercent;
		[HideInInspector]
		public long allocatedUnityMemory;
		[HideInInspector]
		public long totalUnityHeapSize;

		/// <summary>
		/// Invoked at the end of every UpdateFPS, so listeners get a tick once per frequency
		/// seconds.
		/// </summary>
		[HideInInspector]
		public UnityEvent Reset;

        /// <summary>
        /// Dock values last applied, compared each frame so SetLayoutDock runs only when the
        /// inspector value changes.
        /// </summary>
        private LayoutDock lastHardwareDockValue;
        private LayoutDock lastPerformanceDataDockValue;

        /// <summary>
        /// Set once in Start. It gates both CreateGUI and UpdateGUI, so UpdateGUI never runs
        /// against panels that were never built.
        /// </summary>
        private bool isShowingProfileData = false;

		/// <summary>
		/// Start of the current FPS window: the frame count and real time at the previous sample,
		/// first seeded in Awake.
		/// </summary>
		private int lastFrameCount;
		private float lastTime;

        //GUI Uses
        private PerformanceProfilerData performanceProfilerData;

        private RectTransform canvasRectTransform;

        private RectTransform hardwareInfoRectTransform;
        private RectTransform performanceRectTransform;


        void Awake() {
			lastFrameCount = Time.frameCount;
			lastTime = Time.realtimeSinceStartup;
            CalculateMemoryUse();

        }

		void Start () {
			// The first FPS and memory calls wait one full interval; temperatures are requested
			// immediately and then every 20 seconds.
			InvokeRepeating ("UpdateFPS", frequency, frequency);
            InvokeRepeating("CalculateMemoryUse", frequency, frequency);
            InvokeRepeating("GetTemperatures", 0, 20);

            // If both flags are false here, no GUI is built, and turning them on later shows
            // nothing.
            isShowingProfileData = showHardwareInfo || showPerformanceData;

			if ( isShowingProfileData ) {
                CreateGUI();
            }
        }

        void Update () {
			
			GetSPF();

            if (isShowingProfileData) {
                UpdateGUI();
            }
        }

		public void UpdateFPS () {
			lastFPS = FPS;
			// Frames rendered divided by real seconds elapsed. For example, 60 frames over 1.2
			// seconds gives 50. Because realtimeSinceStartup is used, timeScale has no effect on
			// this value.
			FPS = (Time.frameCount - lastFrameCount) / (Time.realtimeSinceStartup - lastTime);
			lastFrameCount = Time.frameCount;
			lastTime = Time.realtimeSinceStartup;
			Reset.Invoke();
		}

		/// <summary>
		/// Uses Time.deltaTime, which is scaled game time, unlike the real-time FPS measure.
		/// </summary>
		void GetSPF () {
			SPF = Time.deltaTime;
			// For example, 0.016 and 0.020 average to 0.018. On the first frame lastSPF is 0, so
			// the average is half the frame time.
			averageSPF = (SPF + lastSPF) * 0.5f;
			lastSPF = SPF;
		}

		public void CalculateMemoryUse () {
			allocatedMonoMemory = Profiler.GetMonoUsedSizeLong();
			totalMonoHeapSize = Profiler.GetMonoHeapSizeLong();
			// Float division, so a zero heap size gives NaN or infinity rather than an exception.
			monoMemoryPercent = (float)allocatedMonoMemory / totalMonoHeapSize;
			
			allocatedUnityMemory = Profiler.GetTotalAllocatedMemoryLong();
			totalUnityHeapSize = Profiler.GetTotalReservedMemoryLong();
			// Reserved memory is the denominator, so this is the share of Unity's reserved memory
			// that is allocated.
			unityMemoryPercent = (float)allocatedUnityMemory / totalUnityHeapSize;
		}

        public void GetTemperatures()
        {
        }

        /// <summary>
        /// Holds only the Text elements that UpdateGUI rewrites every frame. The hardware texts are
        /// never refreshed, so they are not kept.
        /// </summary>
        private class PerformanceProfilerData
        {
            public Text timeSinceStartup;
            public Text timeSinceLevelLoad;
            public Text batteryTemperature;

            public Text FPS;
            public Text lastFPS;
            public Text spf;
            public Text averageSPF;

            public Text monoMemoryPercent;
            public Text unityMemoryPercent;
        }

        /// <summary>
        /// Builds two panels on a new canvas: fixed hardware details and live performance data.
        /// Each holds rows of side-by-side texts, and each is docked where the inspector says.
        /// </summary>
        private void CreateGUI()
        {
            canvasRectTransform = UGUIUtility.CreateNewCanvas("RTODebug");
            
            canvasRectTransform.SetParent(transform);
            // The canvas is parented to this object and hidden from the Hierarchy window.
            canvasRectTransform.hideFlags = HideFlags.HideInHierarchy;

            hardwareInfoRectTransform = UGUIUtility.CreateNewPanel(canvasRectTransform, "Hardware Info");
            // Width is a third of the screen width at creation; the ContentSizeFitter below
            // replaces the 100-pixel height with the preferred height of the rows.
            hardwareInfoRectTransform.SetSizeDeltaInPixels(Screen.width / 3, 100);
            ComponentExtensions.GetOrAddComponent<VerticalLayoutGroup>(hardwareInfoRectTransform).spacing = 2;
            ComponentExtensions.GetOrAddComponent<ContentSizeFitter>(hardwareInfoRectTransform).
                verticalFit = ContentSizeFitter.FitMode.PreferredSize;


            //"General Panel"
            var generalPanel = UGUIUtility.CreateNewPanel(hardwareInfoRectTransform, "General");
            ComponentExtensions.GetOrAddComponent<HorizontalLayoutGroup>(generalPanel);
            UGUIUtility.CreateNewText(generalPanel, "Unity Version", "Unity Version:\n"
                + Application.unityVersion, 10);
            UGUIUtility.CreateNewText(generalPanel, "Device Model", "Device Model:\n"
                + SystemInfo.deviceModel, 10);
            UGUIUtility.CreateNewText(generalPanel, "Device Name", "Device Name:\n"
                + SystemInfo.deviceName, 10);
            UGUIUtility.CreateNewText(generalPanel, "Overall Quality Level", "Quality Index: " +
                QualitySettings.GetQualityLevel(), 10);


            //"GPU Panel"
            var gpuPanel = UGUIUtility.CreateNewPanel(hardwareInfoRectTransform, "General");
            ComponentExtensions.GetOrAddComponent<HorizontalLayoutGroup>(gpuPanel);
            UGUIUtility.CreateNewText(gpuPanel, "GPU Type", "GPU Type:\n"
                + SystemInfo.graphicsDeviceType, 10);
            UGUIUtility.CreateNewText(gpuPanel, "GPU Vendor", "GPU Vendor: \n"
                + SystemInfo.graphicsDeviceVendor, 10);
            UGUIUtility.CreateNewText(gpuPanel, "GPU Name", "GPU Name:\n"
                + SystemInfo.graphicsDeviceName, 10);
            UGUIUtility.CreateNewText(gpuPanel, "Graphic Memory Size", "Graphic Memory Size:\n"
                + SystemInfo.graphicsMemorySize, 10);
            UGUIUtility.CreateNewText(gpuPanel, "Graphic Shader Level", "Shader Level:\n"
                + SystemInfo.graphicsShaderLevel, 10);


            //"Processor Info"
            var deviceInfoPanel = UGUIUtility.CreateNewPanel(hardwareInfoRectTransform, "General");
            ComponentExtensions.GetOrAddComponent<HorizontalLayoutGroup>(deviceInfoPanel);
            UGUIUtility.CreateNewText(deviceInfoPanel, "Processor Type", "Processor Type:\n"
                + SystemInfo.processorType, 10);
            UGUIUtility.CreateNewText(deviceInfoPanel, "Processor Count", "Processor Count:\n"
                + SystemInfo.processorCount, 10);
            UGUIUtility.CreateNewText(deviceInfoPanel, "Processor Frequency", "Processor frequency:\n"
                + SystemInfo.processorFrequency, 10);

            // Caching the applied dock lets UpdateGUI detect later changes.
            hardwareInfoRectTransform.SetLayoutDock(hardwareInfoDock);
            lastHardwareDockValue = hardwareInfoDock;

            

            //Right Top
            performanceProfilerData = new PerformanceProfilerData();
            performanceRectTransform = UGUIUtility.CreateNewPanel(canvasRectTransform, "Performance Data");
            performanceRectTransform.SetSizeDeltaInPixels(Screen.width / 3, 100);
            ComponentExtensions.GetOrAddComponent<VerticalLayoutGroup>(performanceRectTransform).spacing = 2;
            ComponentExtensions.GetOrAddComponent<ContentSizeFitter>(performanceRectTransform).
                verticalFit = ContentSizeFitter.FitMode.PreferredSize;

            //"Performance"
            var performancePanel = UGUIUtility.CreateNewPanel(performanceRectTransform, "Performance");
            ComponentExtensions.GetOrAddComponent<HorizontalLayoutGroup>(performancePanel);
            performanceProfilerData.batteryTemperature = UGUIUtility.CreateNewText(performancePanel, "Battery Temperature",
                "Battery Temperature:\n" + batteryTemperature, 10);
            performanceProfilerData.timeSinceStartup = UGUIUtility.CreateNewText(performancePanel, "Time Since Startup",
                "Time Since Startup:\n" + Time.realtimeSinceStartup, 10);
            performanceProfilerData.timeSinceLevelLoad = UGUIUtility.CreateNewText(performancePanel, "Time Since Level Load",
                "Time Since Level Load:\n" + Time.timeSinceLevelLoad, 10);

            var performancePanel2 = UGUIUtility.CreateNewPanel(performanceRectTransform, "Performance");
            ComponentExtensions.GetOrAddComponent<HorizontalLayoutGroup>(performancePanel2);
            performanceProfilerData.FPS = UGUIUtility.CreateNewText(performancePanel2, "Current FPS",
                "Current FPS:\n" + FPS, 10);
            performanceProfilerData.lastFPS = UGUIUtility.CreateNewText(performancePanel2, "Last FPS",
                "Last FPS:\n" + lastFPS, 10);
            performanceProfilerData.spf = UGUIUtility.CreateNewText(performancePanel2, "Current SPF",
                "Current SPF:\n" + SPF, 10);
            performanceProfilerData.averageSPF = UGUIUtility.CreateNewText(performancePanel2, "Average SPF",
                "Average SPF:\n" + averageSPF, 10);


            //Memory Info
            var memoryPanel = UGUIUtility.CreateNewPanel(performanceRectTransform, "Memory");
            ComponentExtensions.GetOrAddComponent<HorizontalLayoutGroup>(memoryPanel);
            // System memory size is written once and not stored, so it never updates.
            UGUIUtility.CreateNewText(memoryPanel, "Total Memory Size", "Memory Size:\n"
                + SystemInfo.systemMemorySize, 10);
            performanceProfilerData.monoMemoryPercent = UGUIUtility.CreateNewText(memoryPanel, "Mono Memory", 
                "Percent of Mono memory Used:\n" + monoMemoryPercent * 100, 10);
            performanceProfilerData.unityMemoryPercent = UGUIUtility.CreateNewText(memoryPanel, "Unity Memory", 
                "Percent of Unity memory Used:\n" + unityMemoryPercent * 100, 10);

            performanceRectTransform.SetLayoutDock(performanceDataDock);
            lastPerformanceDataDockValue = performanceDataDock;
        }
        /// <summary>
        /// Runs every frame once the GUI exists. It toggles a panel only when its active state
        /// differs from its flag, and re-docks only when the dock setting has changed.
        /// </summary>
        private void UpdateGUI()
        {
            //handle visibility
            if(hardwareInfoRectTransform.gameObject.activeSelf != showHardwareInfo) {
                hardwareInfoRectTransform.gameObject.SetActive(showHardwareInfo);
            }

            //handle docking
            if (lastHardwareDockValue != hardwareInfoDock)
            {
                RectTransformExtensions.SetLayoutDock(hardwareInfoRectTransform, hardwareInfoDock);
                lastHardwareDockValue = hardwareInfoDock;
            }

            if (performanceRectTransform.gameObject.activeSelf != showPerformanceData)
            {
                performanceRectTransform.gameObject.SetActive(showPerformanceData);
            }

            if (lastPerformanceDataDockValue != performanceDataDock)
            {
                RectTransformExtensions.SetLayoutDock(performanceRectTransform, performanceDataDock);
                lastPerformanceDataDockValue = performanceDataDock;
            }


            //Update Data    
            performanceProfilerData.timeSinceStartup.text = "Time Since Startup:\n" + Time.realtimeSinceStartup;
            performanceProfilerData.timeSinceLevelLoad.text = "Time Since Level Load:\n" + Time.timeSinceLevelLoad;

            performanceProfilerData.FPS.text = "Current FPS:\n" + FPS;
            performanceProfilerData.lastFPS.text = "Last FPS:\n" + lastFPS;
            performanceProfilerData.spf.text = "Current SPF:\n" + SPF;
            performanceProfilerData.averageSPF.text = "Average SPF:\n" + averageSPF;

            performanceProfilerData.monoMemoryPercent.text = "Percent of Mono memory Used:\n" + (monoMemoryPercent * 100);
            performanceProfilerData.unityMemoryPercent.text = "Percent of Unity memory Used:\n" + (unityMemoryPercent * 100);
            performanceProfilerData.batteryTemperature.text = "Battery Temperature:\n" + batteryTemperature;
        }
    }
}
