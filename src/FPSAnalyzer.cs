/*
 * Measures the average frame rate over spans of gameplay and sends each result as an analytics
 * event. Start subscribes to level loads only when the remote config is enabled. Each level load
 * hooks mission and kill-cam events plus level end, and those events start and stop recordings.
 * Update counts frames while a recording runs and ends a timed recording once its duration has
 * passed. EndRecording turns the frame count and elapsed time into fps and hands it to Report,
 * which adds quality and device details before logging. Only one recording runs at a time, held in
 * the shared private fields.
 */
using System.Collections.Generic;
using UnityEngine;

/*
* 添加日志系统来记录fps信息
*/
public class FPSAnalyzer : MonoBehaviour
{
    #region private fields
    private float _fps;
    private float _frameCount;
    private float _startTime;
    private float _recordTime;

    private RecordType _recordType;

    private bool _recording;
    #endregion

    private FPSAnalyzerConfig _config;
    /// <summary>
    /// Read from remote config on first access, with Default as the fallback, then cached for the
    /// component's lifetime, so later remote changes are not picked up.
    /// </summary>
    private FPSAnalyzerConfig Config
    {
        get
        {
            if (_config == null)
            {
                _config = TelneDor.Services.RemoteConfig.Get("FPSAnalyzer", FPSAnalyzerConfig.Default);
            }
            return _config;
        }
    }

    void Start()
    {
        if (Config.Enabled)
        {
            App.LevelLoaded += OnLevelLoaded;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (_recording)
        {
            _frameCount++;
            // A _recordTime of zero or below, such as the kill cam's -1, means no time limit, so
            // that recording ends only through an event or the level end. Example: a 30 s level
            // recording started at t=100 ends on the first frame where realtimeSinceStartup
            // reaches 130. Real time is used so time scale changes do not stretch the measurement.
            if (_recordTime > 0f && Time.realtimeSinceStartup - _startTime >= _recordTime)
            {
                EndRecording();
            }
        }
    }

    void OnLevelLoaded(string levelName, int levelNumer)
    {
        if (EventManager.Instance != null)
        {
            // Handlers are attached on every level load and detached again in OnLevelEnded.
            EventManager.Instance.NotifyEvent += HandleEvent;
        }

        if (LevelController.Instance != null)
        {
            LevelController.Instance.LevelEnded += OnLevelEnded;
        }
    }

    /// <summary>
    /// Detaches the per-level handlers and reports any recording still running when the level ends.
    /// </summary>
    void OnLevelEnded()
    {
        if (LevelController.Instance != null)
        {
            LevelController.Instance.LevelEnded -= OnLevelEnded;

            EndRecording();
        }

        if (EventManager.Instance != null)
        {
            EventManager.Instance.NotifyEvent -= HandleEvent;
        }
    }


    /// <summary>
    /// Only mission start and kill-cam start and end drive recordings; every other event type is
    /// ignored.
    /// </summary>
    void HandleEvent(EventManager.Event evt)
    {
        switch (evt.eventType)
        {
            case EventManager.EventType.MissionStart:
                {
                    BeginRecordLevel();
                }
                break;
            case EventManager.EventType.KillCamStart:
                {
                    BeginRecordKillCam();
                }
                break;
            case EventManager.EventType.KillCamEnded:
                {
                    EndRecordKillCam();
                }
                break;

            default:
                break;
        }
    }

    void EndRecordKillCam()
    {
        // The type check keeps a kill-cam end from stopping a level recording.
        if (_recording && _recordType == RecordType.KillCam)
        {
            EndRecording();
        }
    }

    void BeginRecordKillCam()
    {
        if (Config.RecordKillCam)
        {
            BeginRecord(RecordType.KillCam);
        }
    }

    void BeginRecordLevel()
    {
        if (Config.RecordLevel)
        {
            BeginRecord(RecordType.Level, Config.RecordLevelDuration);
        }
    }

    void BeginRecord(RecordType type, float duration = -1f)
    {
        // A running recording of another type is reported first. A recording of the same type is
        // restarted without reporting its partial values.
        if (_recording && _recordType != type)
        {
            EndRecording();
        }

        _fps = 0f;
        _frameCount = 0;
        _recording = true;
        _recordType = type;
        _recordTime = duration;
        _startTime = Time.realtimeSinceStartup;
    }

    void EndRecording()
    {
        if (_recording)
        {
            _recording = false;
            // Example: 1800 frames over 30 s gives 60 fps. Frames are counted in Update, starting
            // with the frame after BeginRecord.
            _fps = _frameCount / (Time.realtimeSinceStartup - _startTime);

            Report();
        }
    }

    void Report()
    {
        Dictionary<string, System.Object> dict = new Dictionary<string, System.Object>();
        dict.Add("type", _recordType.ToString());
        dict.Add("fps", _fps);
        dict.Add("quality", QualitySettings.GetQualityLevel());
        dict.Add("deviceModel", SystemInfo.deviceModel);
        dict.Add("gfx", SystemInfo.graphicsDeviceName);
        dict.Add("gfx_api", SystemInfo.graphicsDeviceVersion);
        dict.Add("gfx_memory", SystemInfo.graphicsMemorySize);
        dict.Add("cpu_count", SystemInfo.processorCount);

        // A level description is added only for level and kill-cam recordings of a selected level
        // that is not World Tour.
        if (_recordType == RecordType.Level || _recordType == RecordType.KillCam)
        {
            if (App.SelectedLevel != null && App.SelectedLevel.LevelType != LevelData.Type.WorldTour)
            {
                dict.Add("level", SniperAnalystics.GetLevelDesc(App.SelectedLevel));
            }
        }

        TelneDor.Core.Singleton<TelneDor.Services.Analystics.AnalysticManager>.Instance.LogEvent("FPSAnalyzer", dict);
    }


    enum RecordType
    {
        Menu,
        Level,
        KillCam,
        Arsenal,
    }
    /// <summary>
    /// Fields hold the defaults used when remote config supplies no value.
    /// </summary>
    class FPSAnalyzerConfig
    {
        public static FPSAnalyzerConfig Default = new FPSAnalyzerConfig();

        public bool Enabled = true;
        public bool ShowFPSOnScreen = true;
        public bool RecordLevel = true;
        public float RecordLevelDuration = 30f;
        public bool RecordKillCam = true;
    }
}
