/*
 * Carries one game's outcome as a signed disconnect byte, a 32-bit score and two nested ScoreInfo
 * blocks, read and written in that fixed order. Its byte size depends on ScoreInfo.Length, so any
 * change to ScoreInfo's layout changes this block's size and offsets too.
 */
using UnityEngine;
using System.IO;
using CalviLor;

namespace FreekickPacket {
public class GameResult
{
    public sbyte _disconnected;
    public int _game_score;
    /// <summary>
    /// Initialized up front so Read can fill the nested objects in place instead of creating them.
    /// </summary>
    public ScoreInfo _old_scoreinfo = new ScoreInfo();
    public ScoreInfo _new_scoreinfo = new ScoreInfo();

    public GameResult(){}

    public GameResult(sbyte disconnected, int game_score, ScoreInfo old_scoreinfo, ScoreInfo new_scoreinfo ) {
        this._disconnected = disconnected;
        this._game_score = game_score;
        this._old_scoreinfo = old_scoreinfo;
        this._new_scoreinfo = new_scoreinfo;
    }
    
    public GameResult( BinaryReader r ) { Read( r ); }

    public static readonly field_info[] finfo = new field_info[] {
        new field_info( typeof(GameResult).GetField("_disconnected"), data_type.TYPE_SINT8, null, 0, 0, data_type.TYPE_NONE, 0, 0, false, null),
        new field_info( typeof(GameResult).GetField("_game_score"), data_type.TYPE_SINT32, null, 0, 0, data_type.TYPE_NONE, 0, 0, false, null),
        new field_info( typeof(GameResult).GetField("_old_scoreinfo"), data_type.TYPE_STRUCT, ScoreInfo.finfo, 0, 0, data_type.TYPE_NONE, 0, 0, false, null),
        new field_info( typeof(GameResult).GetField("_new_scoreinfo"), data_type.TYPE_STRUCT, ScoreInfo.finfo, 0, 0, data_type.TYPE_NONE, 0, 0, false, null),
    };

    /// <summary>
    /// The order must match Write and finfo: 1 byte, then 4 bytes, then the old block followed by
    /// the new one.
    /// </summary>
    public void Read( BinaryReader r )
    {
        this._disconnected = r.ReadSByte();
        this._game_score = r.ReadInt32();
        this._old_scoreinfo.Read( r );
        this._new_scoreinfo.Read( r );
    }

    /// <summary>
    /// 1 + 4 plus both nested lengths. Convert.ToUInt16 throws OverflowException if the sum exceeds
    /// 65535.
    /// </summary>
    public ushort Length {
        get {
            int len = 0;
            ++len;
            len += 4;
            len += this._old_scoreinfo.Length;
            len += this._new_scoreinfo.Length;
            return System.Convert.ToUInt16( len );
        }
    }

    public void Write( BinaryWriter w )
    {
        w.Write( this._disconnected );
        w.Write( this._game_score );
        this._old_scoreinfo.Write( w );
        this._new_scoreinfo.Write( w );
    }
}

}
