/*
 * Records timing and score for a whole game and for a single matchup turn, then packs each record
 * into a scrambled byte array. Ticks come from DateTime.UtcNow in 100-nanosecond units.
 * OnGameStart must come before OnGameEnd, which must come before MakeGameData; OnMatchupTurnStart
 * must come before MakeMatchupGoalData. The fields are written with a little-endian BinaryWriter.
 * A header of random bytes follows, holding a random key at two fixed offsets, each XORed with its
 * own constant, then a number of filler bytes that depends on the key, then the fields XORed with
 * that key.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System;

public class BlackboxRecorder
{
    /// <summary>
    /// Created eagerly, and shared by every caller.
    /// </summary>
    public static BlackboxRecorder _instance = new BlackboxRecorder();

    private long _gameStartTick;
    private long _gameEndTick;
    private long _gameDurationTick;
    private int _gameScore;
    private int _gameShootCount;
    private int _gameSuccessCount;
    private int _gameFailedCount;

    private long _matchupTurnStartTick;
    private int _matchupTurnStartScore;


    public void OnGameStart()
    {
        _gameStartTick = DateTime.UtcNow.Ticks;
    }

    public void OnGameEnd(int socre, int shootCount, int successCount)
    {
        _gameEndTick = DateTime.UtcNow.Ticks;
        _gameDurationTick = _gameEndTick - _gameStartTick;

        _gameScore = socre;
        _gameShootCount = shootCount;
        _gameSuccessCount = successCount;
        // The failed count is derived, not passed in.
        _gameFailedCount = shootCount - successCount;
    }

    /// <summary>
    /// Payload is 3 longs and 4 ints, 40 bytes in all. Header: offsets 0 to 4 random, key at 5,
    /// random at 6 and 7, key again at 8, random at 9 to 11.
    /// </summary>
    public byte[] MakeGameData()
    {
        MemoryStream ms = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(ms);

        writer.Write(_gameStartTick);
        writer.Write(_gameEndTick);
        writer.Write(_gameDurationTick);
        writer.Write(_gameScore);
        writer.Write(_gameShootCount);
        writer.Write(_gameSuccessCount);
        writer.Write(_gameFailedCount);


        List<byte> data = new List<byte>();

        for (int i = 0; i < 5; i++)
        {
            data.Add((byte)UnityEngine.Random.Range(0, 255));
        }

        // Random.Range with int bounds excludes the maximum, so the key is 0 to 254.
        byte key = (byte)UnityEngine.Random.Range(0, 255);
        data.Add((byte)(key ^ 229));

        for (int i = 0; i < 2; i++)
        {
            data.Add((byte)UnityEngine.Random.Range(0, 255));
        }
        data.Add((byte)(key ^ 43));

        for (int i = 0; i < 3; i++)
        {
            data.Add((byte)UnityEngine.Random.Range(0, 255));
        }

        // For key 13, 13 % 8 = 5 filler bytes, so the payload starts at offset 12 + 5 = 17.
        for (int i = 0; i < (key % 8); ++i)
        {
            data.Add((byte)UnityEngine.Random.Range(0, 255));
        }

        foreach (byte b in ms.ToArray())
        {
            // XOR with the same key undoes itself, so a reader that recovers the key restores the
            // BinaryWriter bytes.
            data.Add((byte)(b ^ key));
        }

        return data.ToArray();
    }



    public void OnMatchupTurnStart()
    {
        Debug.Log("OnMatchupTurnStart");

        _matchupTurnStartTick = DateTime.UtcNow.Ticks;
        // Snapshots the stage score, so GameManager.instance must exist when this is called.
        _matchupTurnStartScore = GameManager.instance.stageScore;
    }

    /// <summary>
    /// Payload is 3 longs and 8 ints, 56 bytes in all. The header puts the key at offsets 3 and 8
    /// and is 14 bytes long before filler.
    /// </summary>
    public byte[] MakeMatchupGoalData(int basicScore, int comboBonus, int techniqueScore,
                                      int noBounceBonus, int crossBonus, int chanceBonus)
    {
        Debug.Log("MakeMatchupGoalData");
        
        long goalTick = DateTime.UtcNow.Ticks;
        long duration = goalTick - _matchupTurnStartTick;

        // The sum is stored next to its parts, so a reader can check them against each other.
        int recordAddedScoreSum = basicScore + comboBonus + techniqueScore + noBounceBonus + crossBonus + chanceBonus;
            
        MemoryStream ms = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(ms);

        writer.Write(_matchupTurnStartTick);
        writer.Write(goalTick);
        writer.Write(duration);
        writer.Write(basicScore);
        writer.Write(comboBonus);
        writer.Write(techniqueScore);
        writer.Write(noBounceBonus);
        writer.Write(crossBonus);
        writer.Write(chanceBonus);
        writer.Write(recordAddedScoreSum);
        writer.Write(_matchupTurnStartScore);

     


        List<byte> data = new List<byte>();

        for (int i = 0; i < 3; i++)
        {
            data.Add((byte)UnityEngine.Random.Range(0, 255));
        }

        byte key = (byte)UnityEngine.Random.Range(0, 255);
        data.Add((byte)(key ^ 134));

        for (int i = 0; i < 4; i++)
        {
            data.Add((byte)UnityEngine.Random.Range(0, 255));
        }
        data.Add((byte)(key ^ 63));

        for (int i = 0; i < 5; i++)
        {
            data.Add((byte)UnityEngine.Random.Range(0, 255));
        }

        // For key 13, 13 % 5 = 3 filler bytes, so the payload starts at offset 17.
        for (int i = 0; i < (key % 5); ++i)
        {
            data.Add((byte)UnityEngine.Random.Range(0, 255));
        }

        foreach (byte b in ms.ToArray())
        {
            data.Add((byte)(b ^ key));
        }

        return data.ToArray();
    }

}
