/*
 * Positions and aims the game camera around the ball, and keeps a stack of field-of-view
 * overrides. Awake registers the singleton and pushes the camera's own field of view as the base
 * entry, which ResetFov later reads back. Reset turns the camera from the ball toward the goal.
 * While followToBall is set, LateUpdate keeps the camera at the same offset behind the ball each
 * frame without changing its rotation. Callers PushFov with any object as a key and PopFov with
 * the same object, and the last key still present sets the view.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameCamera : MonoBehaviour
{
    #region Member Variable

    public static GameCamera    instance = null;

    public float                _distFromBall;
    public float                _heightFromBall;

    protected bool              _followToBall = false;
    protected Transform         _TM;

    /// <summary>
    /// Maps a key object's hash code to its requested field of view; it always holds the camera's
    /// own entry from Awake, because ResetFov looks that entry up.
    /// </summary>
    protected Dictionary< int, float >  _fovDictionary = new Dictionary< int, float >();
    /// <summary>
    /// Hash codes in push order, with each one appearing at most once; the last one decides the
    /// field of view that is applied.
    /// </summary>
    protected List< int >               _fovObjectOrder = new List< int >();

    #endregion

    #region Property

    // Transform Temp
    public Transform TM
    {
        get { return _TM; }
    }

    // Whether Follow To Ball
    public bool followToBall
    {
        get { return _followToBall; }
        set { _followToBall = value; }
    }

    #endregion

    #region MonoBehaviourの継承関数

    // Awake関数
    void Awake()
    {
        instance = this;
        _TM = transform;
        PushFov( this, camera.fov );
    }

    // LateUpdate関数
    void LateUpdate()
    {
        if( _followToBall )
        {
            Ball ball = Ball.instance;
            Vector3 posBall = ball.TM.position;

            Vector3 vForward = _TM.rotation * Vector3.forward;

            // Steps back along the camera's current facing rather than toward the goal; for
            // example, with forward (0,0,1), a distance of 5, a height of 2 and the ball at
            // (0,0,10), the camera goes to (0,2,5).
            Vector3 pos = posBall - vForward * _distFromBall;
            pos.y += _heightFromBall;
            _TM.position = pos;
        }
    }

    #endregion

    #region Public Function

    // Reset Camera
    public void Reset()
    {
        Ball ball = Ball.instance;
        Constants constants = Constants.instance;

        Vector3 posBall = ball.TM.position;

        // Calculate Lookat Vector
        Vector3 lookDir = constants._goalPostPosition - posBall;
        // Flattening the direction gives the camera only a yaw toward the goal, with no pitch, so
        // its forward stays horizontal.
        lookDir.y = 0.0f;
        lookDir.Normalize();

        Quaternion quat = Quaternion.FromToRotation( Vector3.forward, lookDir );
        _TM.rotation = quat;

        Vector3 vForward = quat * Vector3.forward;

        Vector3 pos = posBall - vForward * _distFromBall;
        pos.y = posBall.y + _heightFromBall;
        _TM.position = pos;
    }

    // Look at
    public void LookTarget( Transform TM, float height, float dist, float addRotX )
    {
        Vector3 vForward = TM.rotation * Vector3.forward;
        // Places the camera dist along the target's own forward, which puts it in front of the
        // target, and then turns it back to face the target.
        Vector3 pos = TM.position + vForward * dist;
        pos.y += height;
        _TM.position = pos;

        Vector3 lookDir = TM.position - pos;
        lookDir.Normalize();

        Quaternion quat = Quaternion.FromToRotation( Vector3.forward, lookDir );
        Vector3 euAngle = quat.eulerAngles;

        // Adds the extra pitch on top of the facing angle and zeroes the roll so the horizon stays
        // level.
        _TM.rotation = Quaternion.Euler( new Vector3( euAngle.x + addRotX, euAngle.y, 0.0f ) );
    }

    // Push Fov
    public void PushFov( System.Object obj, float fov )
    {
        int hashCode = obj.GetHashCode();
        // Removing first lets a repeated push from the same object replace its value instead of
        // throwing on a duplicate key.
        _fovDictionary.Remove( hashCode );
        _fovDictionary.Add( hashCode, fov );

        // Moving the key to the end makes a repeated push take priority again.
        _fovObjectOrder.Remove( hashCode );
        _fovObjectOrder.Add( hashCode );

        UpdateFov();
    }

    // Resume Fov
    public void PopFov( System.Object obj )
    {
        int hashCode = obj.GetHashCode();
        _fovDictionary.Remove( hashCode );

        _fovObjectOrder.Remove( hashCode );

        UpdateFov();
    }

    // Update Fov
    protected void UpdateFov()
    {
        // If the order list is empty, the current field of view is left as it is.
        if( _fovObjectOrder.Count == 0 )
        {
            return;
        }

        // Applies the value to Camera.main, the camera found by tag, not through this component's
        // own camera reference.
        int hashCode = _fovObjectOrder[ _fovObjectOrder.Count - 1 ];

        Camera.main.fieldOfView = _fovDictionary[ hashCode ];
    }

    // Reset Fov
    public void ResetFov()
    {
        _fovObjectOrder.Clear();
        // the base field of view, kept since Awake; the camera may show a pushed one now
        PushFov( this, _fovDictionary[ GetHashCode() ] );
    }

    // ToString
    public string ToString()
    {
        string szText = string.Format( "FOV={0}, Dictionary={1}, Order={2}"
                                     , Camera.main.fieldOfView
                                     , _fovDictionary.Count
                                     , _fovObjectOrder.Count );
        return szText;
    }

    #endregion // Method
}
