/*
 * Holds small actions that a Scheduler runs, each reaching into a game singleton such as
 * GameManager, GameCamera, SoundManager, TimeScaleManager or GUIEventHandler1. One-shot operations
 * override only Do. Period operations use the inherited _t factor in Do to compute start + delta *
 * _t, and OnEnd finishes the effect by writing an end value, stopping sound or popping the camera
 * FOV. Several of them write at most once per 0.05 s of Time.time, start a sound on the first
 * write, and stop it in OnEnd only if it was started.
 */
using UnityEngine;

/// <summary>
/// Declares no members; the operation classes below stand on their own.
/// </summary>
public class ScheduledOperation
{
}

 // operation for scheduling
public class BeginSequence : Scheduler.IOperation
{
    /// <summary>
    /// The sequence handed to GameManager. It may be null, in which case Do only stops the camera
    /// from following the ball.
    /// </summary>
    protected GameObject    _seq;

    public BeginSequence(GameObject seq)
    {
        _seq = seq;
    }

    public override void Do()
    {
		// Ball-following is turned off whether or not a sequence starts.
		GameCamera.instance.followToBall = false;
		if( _seq != null ){
           	GameManager.instance.BeginSequence(_seq);
		}
    }
}

public class ChangeGameState : Scheduler.IOperation
{
    /// <summary>
    /// The state at construction time. Do compares the current state against it, so the change
    /// happens only if nothing else changed the state in between.
    /// </summary>
    protected GameManager.GameStateID    _oldStateID;
    protected GameManager.GameStateID    _gameStateID;

    public ChangeGameState(GameManager.GameStateID stateID)
    {
        // Captured in the constructor rather than in Do, so the check covers everything between
        // construction and the run.
        _oldStateID = (GameManager.GameStateID)GameManager.instance.curStateID;
        _gameStateID = stateID;
    }

    public override void Do()
    {
        if (GameManager.instance.curStateID == (int)_oldStateID)
            GameManager.instance.StateInput(_gameStateID);
    }
}

public class PeriodicFuncCall : Scheduler.IPeriodOperation
{
    public delegate void Callback();

    protected Callback    _callbackFunc = null;
    protected float        _callPeriod;

    /// <summary>
    /// Starts at 0, so the first call comes once Time.time reaches _callPeriod. After that the
    /// period is counted from the actual call time, so a late call pushes later ones back instead
    /// of catching up.
    /// </summary>
    protected float        _lastCallTime;

    public PeriodicFuncCall(float callPeriod, Callback callbackFunc )
    {
        _callPeriod = callPeriod;
        _callbackFunc = callbackFunc;
    }

    public override void Do()
    {
        if (Time.time - _lastCallTime >= _callPeriod)
        {
            _callbackFunc();
            _lastCallTime = Time.time;
        }
    }
}

public class SetProgressBarValue : Scheduler.IPeriodOperation
{
    protected UIProgressBar _progressBar;
    protected float        _startValue;
    protected float        _deltaValue;
    protected int            _soundIndex = -1;
    protected int            _soundChannel;
    /// <summary>
    /// Tracks whether the sound was started, so OnEnd stops only a sound that is playing. A
    /// soundIndex below 0 turns sound off.
    /// </summary>
    protected bool        _bSoundPlaying;

    /// <summary>
    /// This short form passes channel 0 and index -1, which means no sound.
    /// </summary>
    public SetProgressBarValue(UIProgressBar progressBar, float startValue, float deltaValue) : this(progressBar, startValue, deltaValue, 0, -1) { }

    public SetProgressBarValue(UIProgressBar progressBar, float startValue, float deltaValue, int soundChannel, int soundIndex)
    {
        _progressBar = progressBar;
        _startValue = startValue;
        _deltaValue = deltaValue;
        _soundChannel = soundChannel;
        _soundIndex = soundIndex;
        _bSoundPlaying = false;
    }

    public override void Do()
    {
        // Not throttled, unlike the text operations. OnEnd writes no final value, so the bar keeps
        // whatever Do last set.
        if (_progressBar != null)
            _progressBar.Value = _startValue + _deltaValue * _t;
        if (_bSoundPlaying == false && _soundIndex >= 0)
        {
            SoundManager.instance.PlaySound(_soundChannel, _soundIndex, true);
            _bSoundPlaying = true;
        }
    }

    public override void OnEnd()
    {
        if (_bSoundPlaying && _soundIndex >= 0)
            SoundManager.instance.StopSound(_soundChannel);
    }
}

public class SetTextMeshValue : Scheduler.IPeriodOperation
{
    protected TextMesh    _textMesh;
    protected int        _startValue;
    protected int        _deltaValue;
    protected int        _soundIndex = -1;
    protected int        _soundChannel;
    protected bool        _bSoundPlaying;
    protected float        _lastApplyTime;

    public SetTextMeshValue(TextMesh txtMesh, int startValue, int deltaValue, int soundChannel, int soundIndex)
    {
        _textMesh = txtMesh;
        _startValue = startValue;
        _deltaValue = deltaValue;
        _soundChannel = soundChannel;
        _soundIndex = soundIndex;
        _bSoundPlaying = false;
    }

    public override void Do()
    {
        // Writes at most once per 0.05 s of game time. The value is truncated to int, so start 100
        // and delta 50 show 125 at _t 0.5 and still 125 at _t 0.51.
        if (Time.time - _lastApplyTime > 0.05f )
        {
            if (_textMesh != null)
                _textMesh.text = (_startValue + (int)(_deltaValue * _t)).ToString();
            if (_bSoundPlaying == false && _soundIndex >= 0)
            {
                SoundManager.instance.PlaySound(_soundChannel, _soundIndex, true);
                _bSoundPlaying = true;
            }
            _lastApplyTime = Time.time;
        }
    }

    public override void OnEnd()
    {
        // Writes the exact end value, because the throttle and truncation in Do can leave the text
        // short of it.
        if (_textMesh != null)
            _textMesh.text = (_startValue + _deltaValue).ToString();
        if (_bSoundPlaying && _soundIndex >= 0)
            SoundManager.instance.StopSound(_soundChannel);
    }
}

/// <summary>
/// The same throttled count-up as SetTextMeshValue, but it writes SpriteText.Text.
/// </summary>
public class SetSpriteTextValue : Scheduler.IPeriodOperation
{
    protected SpriteText    _spriteText;
    protected int            _startValue;
    protected int            _deltaValue;
    protected int            _soundIndex = -1;
    protected int            _soundChannel;
    protected bool            _bSoundPlaying;
    protected float            _lastApplyTime;

    public SetSpriteTextValue(SpriteText spriteText, int startValue, int deltaValue, int soundChannel, int soundIndex)
    {
        _spriteText = spriteText;
        _startValue = startValue;
        _deltaValue = deltaValue;
        _soundChannel = soundChannel;
        _soundIndex = soundIndex;
        _bSoundPlaying = false;
    }

    public override void Do()
    {
        if (Time.time - _lastApplyTime > 0.05f)
        {
            if (null != _spriteText)
                _spriteText.Text = (_startValue + (int)(_deltaValue * _t)).ToString();
            if (_bSoundPlaying == false && _soundIndex >= 0)
            {
                SoundManager.instance.PlaySound(_soundChannel, _soundIndex, true);
                _bSoundPlaying = true;
            }
            _lastApplyTime = Time.time;
        }
    }

    public override void OnEnd()
    {
        if (_spriteText != null)
            _spriteText.Text = (_startValue + _deltaValue).ToString();
        if (_bSoundPlaying && _soundIndex >= 0)
            SoundManager.instance.StopSound(_soundChannel);
    }
}

/// <summary>
/// The same pattern again, except the value goes to SpriteTextHelper.Refresh as the single element
/// of an argument array.
/// </summary>
public class SetSpriteTextHelperValue : Scheduler.IPeriodOperation
{
    protected SpriteTextHelper    _spriteTextHelper;
    protected int            _startValue;
    protected int            _deltaValue;
    protected int            _soundIndex = -1;
    protected int            _soundChannel;
    protected bool            _bSoundPlaying;
    protected float            _lastApplyTime;

    public SetSpriteTextHelperValue(SpriteTextHelper spriteTextHelper, int startValue, int deltaValue, int soundChannel, int soundIndex)
    {
        _spriteTextHelper = spriteTextHelper;
        _startValue = startValue;
        _deltaValue = deltaValue;
        _soundChannel = soundChannel;
        _soundIndex = soundIndex;
        _bSoundPlaying = false;
    }

    public override void Do()
    {
        if (Time.time - _lastApplyTime > 0.05f)
        {
            if (_spriteTextHelper != null)
                _spriteTextHelper.Refresh(new object[] { _startValue + (int)(_deltaValue * _t) });
            if (_bSoundPlaying == false && _soundIndex >= 0)
            {
                SoundManager.instance.PlaySound(_soundChannel, _soundIndex, true);
                _bSoundPlaying = true;
            }
            _lastApplyTime = Time.time;
        }
    }

    public override void OnEnd()
    {
        if (_spriteTextHelper != null)
            _spriteTextHelper.Refresh(new object[] { (_startValue + _deltaValue).ToString() });
        if (_bSoundPlaying && _soundIndex >= 0)
            SoundManager.instance.StopSound(_soundChannel);
    }
}

// show result panel
public class BringResultPanel : Scheduler.IOperation
{
    public BringResultPanel()
    {
    }

    /// <summary>
    /// Carries no state and brings the result panel in through the GUI handler's panel manager.
    /// </summary>
    public override void Do()
    {
        GUIEventHandler1    gui = GUIEventHandler1.instance;
        gui._uiPanelManager.BringIn(gui._resultPanel);
    }
}
public class LevelUpEvent : Scheduler.IOperation
{
    public LevelUpEvent()
    {
    }

    public override void Do()
    {
        // Forwards to the level-up callback of the GameManager event handler.
        GameManager.eventHandler.OnLevelUp();
    }
}

 // show training result panel
public class BringTrainingResultPanel : Scheduler.IOperation
{
    public BringTrainingResultPanel()
    {
    }

    public override void Do()
    {
        GUIEventHandler1 gui = GUIEventHandler1.instance;
		// Hands the work to GUIEventHandler1 rather than calling the panel manager directly as
		// BringResultPanel does.
		gui.ShowTrainingResultPanel();
    }
}

 // TimeScale operation
public class ChangeTimeScale : Scheduler.IPeriodOperation
{
    protected float        _startValue;
    protected float        _deltaValue;

    public ChangeTimeScale(float startValue, float deltaValue)
    {
        _startValue = startValue;
        _deltaValue = deltaValue;
    }

    public override void Do()
    {
        // The time scale moves linearly from start toward start + delta, so start 1, delta -0.8
        // and _t 0.5 give 0.6. OnEnd then sets the end value exactly.
        TimeScaleManager.instance.SetTimeScale(_startValue + _deltaValue * _t);
    }

    public override void OnEnd()
    {
        TimeScaleManager.instance.SetTimeScale(_startValue + _deltaValue);
    }
}

 // fov operation
public class ChangeFOV : Scheduler.IPeriodOperation
{
    protected float        _startValue;
    protected float        _deltaValue;

    public ChangeFOV(float startValue, float deltaValue)
    {
        _startValue = startValue;
        _deltaValue = deltaValue;
    }

    public override void Do()
    {
        // Each Do pushes a value keyed by this instance, and OnEnd pops with the same key to
        // remove this operation's entry.
        GameCamera.instance.PushFov(this, _startValue + _deltaValue * _t);
    }

    public override void OnEnd()
    {
        GameCamera.instance.PopFov(this);
    }
}

public class SetLocalScaleValue : Scheduler.IPeriodOperation
{
    protected Transform  _target;
    protected Vector3    _startValue;
    protected Vector3    _deltaValue;
    /// <summary>
    /// Applied in OnEnd and need not equal _startValue + _deltaValue: the animation heads toward
    /// start + delta, then snaps to this value.
    /// </summary>
    protected Vector3    _endValue;
    protected int        _soundIndex = -1;
    protected int        _soundChannel;
    protected bool       _bSoundPlaying;
    protected float      _lastApplyTime;

    public SetLocalScaleValue(Transform target, Vector3 startValue, Vector3 deltaValue, Vector3 endValue) : this(target, startValue, deltaValue, endValue, 0, -1) { }

    public SetLocalScaleValue(Transform target, Vector3 startValue, Vector3 deltaValue, Vector3 endValue, int soundChannel, int soundIndex)
    {
        _target = target;
        _startValue = startValue;
        _deltaValue = deltaValue;
        _endValue = endValue;
        _soundChannel = soundChannel;
        _soundIndex = soundIndex;
        _bSoundPlaying = false;
    }

    public override void Do()
    {
        if (Time.time - _lastApplyTime > 0.05f)
        {
            if (_target != null)
                _target.localScale = Vector3.Lerp(_startValue, _startValue + _deltaValue, _t);
            if (_bSoundPlaying == false && _soundIndex >= 0)
            {
                SoundManager.instance.PlaySound(_soundChannel, _soundIndex, true);
                _bSoundPlaying = true;
            }
            _lastApplyTime = Time.time;
        }
    }

    public override void OnEnd()
    {
        if (_target != null)
            _target.localScale = _endValue;
        if (_bSoundPlaying && _soundIndex >= 0)
            SoundManager.instance.StopSound(_soundChannel);
    }
}
