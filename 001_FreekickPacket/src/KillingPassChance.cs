/*
 * A chance subtype that adds nothing and keeps the base selection and empty hooks.
 */
using System;
using UnityEngine;

[Serializable]
public class KillingPassChance : Chance
{
      
}
