/*
 * Loads scenes either synchronously or through a coroutine, and tracks the current, previous and
 * in-progress level names. An asynchronous load can be held before activation until
 * ActivateBackgroundLoadingScene clears a shared flag that the coroutine polls each frame. Both
 * paths can show or hide the PopupManager loading popup and fire onLoadLevelFinish, then clear its
 * subscribers.
 */
using UnityEngine;
using System.Collections;

public class LoadLevelManager : Singleton<LoadLevelManager> {
    #region Events

    public delegate void OnLoadLevelFinish(LoadLevelManager manager);

    /// <summary>
    /// Subscriptions last for one load only, because the event is cleared after each load finishes.
    /// </summary>
    public event OnLoadLevelFinish onLoadLevelFinish;

    #endregion

    #region Members

    public string GetLoadedLevelName { get { return _currLoadedLevelName; } }
    private string _currLoadedLevelName = string.Empty;

    public string GetPreLoadedLevelName { get { return _preLoadedLevelname; } }
    private string _preLoadedLevelname = string.Empty;

    public string GetLoadingLevelName { get { return _currLoadingLevelname; } }
    private string _currLoadingLevelname = string.Empty;

    /// <summary>
    /// Reports 1 when no asynchronous load is running, which includes after synchronous loads.
    /// </summary>
    public float CurrLoadingProgress { get { return _async != null ? _async.progress : 1f; } }

    private AsyncOperation _async;
    public bool IsWaitingAllowActivation { get { return _isWaitingAllowActivation; } }
    private bool _isWaitingAllowActivation;

    #endregion

    #region Public Functions

    /// <summary>
    /// This loads synchronously with no loading popup, but it still hides any open loading popup,
    /// because autoCloseLoading is true.
    /// </summary>
    public void LoadLevel(string levelName) {
        LoadLevel(levelName, false, false, true, false);
    }

    /// <param name="waitAllowSceneActivation">If true, the scene will be prepared but not activate until you call allow activate.
    /// See ActivateBackgroundLoadingScene</param>
    public void LoadLevel(string levelName, bool isAsync, bool showLoading = false, bool autoCloseLoading = true, bool waitAllowSceneActivation = false) {
        // Without a Pro license the request silently falls back to a synchronous load, so
        // waitAllowSceneActivation has no effect.
        if (!Application.HasProLicense() && isAsync) {
            //Can not load Async when not pro version
            isAsync = false;
        }
        if (isAsync) {
            // The flag is inverted here: waiting for activation means the load starts with
            // activation disallowed.
            StartCoroutine(LoadLevelAsync(levelName, showLoading, autoCloseLoading, !waitAllowSceneActivation));
        }
        else {
            LoadLevelImmediately(levelName, showLoading, autoCloseLoading);
        }
    }

    /// <summary>
    /// The LoadLevelAsync loop sees the cleared flag on its next frame and then enables activation.
    /// The call does nothing when no load is waiting.
    /// </summary>
    public void ActivateBackgroundLoadingScene() {
        if (_isWaitingAllowActivation) {
            _isWaitingAllowActivation = false;
        }
    }

    #endregion

    #region Private Functions

    private void LoadLevelImmediately(string levelName, bool showLoading, bool autoCloseLoading) {
        if (showLoading) {
            PopupManager.Instance.ShowLoading(true);
        }

        Application.LoadLevel(levelName);

        // The names shift: loading B while A is current leaves A as the pre-loaded level and B as
        // the current one.
        _preLoadedLevelname = _currLoadedLevelName;
        _currLoadedLevelName = levelName;

        if (autoCloseLoading) {
            PopupManager.Instance.HideLoadingPopup();
        }

        if (onLoadLevelFinish != null) {
            onLoadLevelFinish(this);
        }

        // Clearing the event makes every subscription last for one load only.
        onLoadLevelFinish = null;
    }

    IEnumerator LoadLevelAsync(string levelName, bool showLoading, bool autoCloseLoading, bool allowSceneActivation = true) {
        _currLoadingLevelname = levelName;

        if (showLoading) {
            PopupManager.Instance.ShowLoading(true);
        }
        _async = Application.LoadLevelAsync(levelName);

        if (!allowSceneActivation) {
            _async.allowSceneActivation = false;
            _isWaitingAllowActivation = true;
            // Polls once per frame until ActivateBackgroundLoadingScene clears the flag; while
            // activation is disallowed, Unity keeps isDone false and holds progress at 0.9.
            while (!_async.isDone) {
                if (_async.allowSceneActivation) {
                    yield return _async;
                }
                else {
                    if (_isWaitingAllowActivation) {
                        // Waiting allow activate
                        yield return null;
                    }
                    else {
                        _async.allowSceneActivation = true;
                        yield return _async;
                    }
                }
            }
        }
        else {
            yield return _async;
        }

        _preLoadedLevelname = _currLoadedLevelName;
        _currLoadedLevelName = levelName;
        _currLoadingLevelname = string.Empty;

        if (autoCloseLoading) {
            PopupManager.Instance.HideLoadingPopup();
        }

        if (onLoadLevelFinish != null) {
            onLoadLevelFinish(this);
        }
        onLoadLevelFinish = null;

        // Clearing the operation makes CurrLoadingProgress report 1 again.
        _async = null;
    }
    #endregion
}
