using UnityEngine;

/// <summary>
/// 延迟单元
/// </summary>
public class SeqUnitDelay : SeqUnit
{
}
