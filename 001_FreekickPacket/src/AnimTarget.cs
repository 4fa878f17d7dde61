/*
 * Lets animation code set an object's position, rotation, scale and color and read their base
 * values.
 */
using UnityEngine;

public interface AnimTarget
{
    void SetAnimPos(Vector3 pos);
    void SetAnimRot(Vector3 rot);
    void SetAnimScale(Vector3 scale);
    void SetAnimColor( Color col );
    Vector3 GetBasePos();
    Vector3 GetBaseRot();
    Vector3 GetBaseScale();
    Color GetBaseColor();
}
