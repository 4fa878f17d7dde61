/*
 * One stat bonus granted by an item, stored as a type and an amount. Both text lookups add the
 * effect's index to a base string ID, so the string table must follow EffectType order, then
 * format the amount into the text. Apply adds the amount to the athlete stat whose index equals
 * the effect type's int value.
 */
using UnityEngine;
using System;

[Serializable]
public class ItemEffect
{
	public enum EffectType
	{
		CURVE = 0,
		ACCURACY,
		POWER,
		SPEED,
		TRAPPING,
		ATTACKER_SIDEVOLLEY,
		ATTACKER_VOLLEY,
		ENERGY_SLOT,
		GAME_MONEY_CHANCE,			// 게임머니 보너스 찬스
		EXTRA_CHANCE2,				// 엑스트라 찬스 2
		EXTRA_CHANCE3,				// 엑스트라 찬스 3
		POWER_SHOOT_CHANCE,			// 파워슛 찬스
		MATCHUP_WIN_GAME_MONEY_BONUS,		// 대결 승리 골드 획득량 상승
		REVIVAL_CHANCE,				// 부활 찬스
		COUNT
	}

	public EffectType	_effectType;
	public float		_value;

	public string GetString()
	{
		int key = (int)StringTable.StringId.ItemEffect_CURVE + (int)_effectType;
		
		string org = StringTable._instance.GetItem((StringTable.StringId)key);
		return string.Format(org, _value);
	}

	public string GetCommentString()
	{
		int key = (int)StringTable.StringId.ItemEffectComment_CURVE + (int)_effectType;
		
		string org = StringTable._instance.GetItem((StringTable.StringId)key);
		return string.Format(org, _value);
	}

	public void Apply(Athlete targetAthlete)
	{
		float origValue = targetAthlete.GetStat((int)_effectType);
		targetAthlete.SetStat((int)_effectType, origValue + _value);
	}
}
