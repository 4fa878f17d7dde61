/*
 * Message classes for a binary protocol over BinaryReader and BinaryWriter. Each sendable class
 * computes Length as its whole packet size and writes a 4-byte header, the total length then the
 * ID, as little-endian ushorts, followed by its fields in a fixed order with no separators. Each
 * receivable class has a Read that starts at the first body field, so the header must already be
 * consumed by whoever dispatches on the ID. In classes that go both ways, Read mirrors Write field
 * for field. The finfo tables describe the same fields through reflection, and ItemInfo is a fixed
 * record that ReplyGift reads in a loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Linq;
using CalviLor;

namespace FreekickPacket
{
    // BroadcastKick
    public class BroadcastKick : SendPacket, ReceivedPacket
    {
        /// <summary>
        /// A nested struct written first after the header. Its own Length is added into this
        /// packet's Length.
        /// </summary>
        public ScoreDetail _score_detail = new ScoreDetail();
        /// <summary>
        /// Count prefix for _score_param. Write overwrites it from the list count, so a value set
        /// by hand only matters after Read.
        /// </summary>
        public byte _score_param_len = 0;
        public List<byte> _score_param = new List<byte>();
        /// <summary>
        /// Each vector3 travels as three 4-byte floats, x then y then z, for 12 bytes.
        /// </summary>
        public vector3 _gk_pos = new vector3();
        public vector3 _gk_euler_angle = new vector3();
        public byte _gk_ani_index = 0;
        public float _gk_ani_time = 0f;
        public vector3 _ball_pos = new vector3();
        public byte _situation_index = 0;
        public int _KickSequence = 0;

        public const ushort ID = 3004;
        public BroadcastKick() { }
        /// <summary>
        /// Keeps the caller's list and struct references as given, so later changes the caller
        /// makes to them show up in what Write sends.
        /// </summary>
        public BroadcastKick(ScoreDetail score_detail, byte score_param_len, List<byte> score_param, vector3 gk_pos, vector3 gk_euler_angle, byte gk_ani_index, float gk_ani_time, vector3 ball_pos, byte situation_index, int KickSequence)
        {
        _score_detail = score_detail;this._score_param_len = score_param_len;this._score_param = score_param;this._gk_pos = gk_pos;this._gk_euler_angle = gk_euler_angle;this._gk_ani_index = gk_ani_index;this._gk_ani_time = gk_ani_time;this._ball_pos = ball_pos;this._situation_index = situation_index;this._KickSequence = KickSequence;
        }

        public BroadcastKick(BinaryReader r)
        {
            Read(r);
        }


        /// <summary>
        /// Reflection table listing the fields in the order Read and Write use. GetField returns
        /// null for a name that matches no public field, so renaming a field means updating its
        /// string here too.
        /// </summary>
        public static readonly field_info[] finfo = {
            new field_info(typeof(BroadcastKick).GetField("_score_detail"), data_type.TYPE_STRUCT, ScoreDetail.finfo, 0, 0, data_type.TYPE_NONE),
new field_info(typeof(BroadcastKick).GetField("_score_param_len"), data_type.TYPE_UINT8, null, 0, 0, data_type.TYPE_NONE, 0, 128, true),
new field_info(typeof(BroadcastKick).GetField("_score_param"), data_type.TYPE_DARRAY, null, 0, 1, data_type.TYPE_UINT8),
new field_info(typeof(BroadcastKick).GetField("_gk_pos"), data_type.TYPE_VECTOR3, null, 0, 0, data_type.TYPE_NONE),
new field_info(typeof(BroadcastKick).GetField("_gk_euler_angle"), data_type.TYPE_VECTOR3, null, 0, 0, data_type.TYPE_NONE),
new field_info(typeof(BroadcastKick).GetField("_gk_ani_index"), data_type.TYPE_UINT8, null, 0, 0, data_type.TYPE_NONE),
new field_info(typeof(BroadcastKick).GetField("_gk_ani_time"), data_type.TYPE_SINGLE, null, 0, 0, data_type.TYPE_NONE),
new field_info(typeof(BroadcastKick).GetField("_ball_pos"), data_type.TYPE_VECTOR3, null, 0, 0, data_type.TYPE_NONE),
new field_info(typeof(BroadcastKick).GetField("_situation_index"), data_type.TYPE_UINT8, null, 0, 0, data_type.TYPE_NONE),
new field_info(typeof(BroadcastKick).GetField("_KickSequence"), data_type.TYPE_SINT32, null, 0, 0, data_type.TYPE_NONE)
};
        public void Read(BinaryReader r)
        {
            // Read must take bytes in exactly the order Write emits them. There is no framing
            // between fields, so any reordering shifts every later value.
            _score_detail.Read(r);
_score_param_len = r.ReadByte();
// Presizes the list only. The loop appends to whatever the list already holds.
_score_param.Capacity = _score_param_len ;
// The count is a single byte, so this array can hold at most 255 entries.
for (int i = 0; i < _score_param_len; i++)
{
    _score_param.Add(r.ReadByte());
}
_gk_pos = new vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
_gk_euler_angle = new vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
_gk_ani_index = r.ReadByte();
_gk_ani_time = r.ReadSingle();
_ball_pos = new vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
_situation_index = r.ReadByte();
_KickSequence = r.ReadInt32();
        }

        override public ushort Length
        {
            get
            {
                // Starts at 4 for the length and ID header fields, so Length covers the whole
                // packet. With three score params: 4 + 1 + 3 + 12 + 12 + 1 + 4 + 12 + 1 + 4 = 54,
                // plus _score_detail.Length.
                int len = 4;
                len+=_score_detail.Length;
len += 1;
len += 1 * _score_param.Count;
len += 12;
len += 12;
len += 1;
len += 4;
len += 12;
len += 1;
len += 4;

                // Convert.ToUInt16 throws OverflowException if the total exceeds 65535.
                return Convert.ToUInt16(len);
            }
        }

        override public void Write(BinaryWriter w, byte flag)
        {
            // Syncs the prefix with the list before anything is written. Convert.ToByte throws
            // OverflowException for more than 255 entries, so a failed send emits no bytes.
            _score_param_len = Convert.ToByte(_score_param.Count);
            // Header first: total length, then ID.
            w.Write(Length);
            w.Write(ID);
            _score_detail.Write(w);
w.Write(_score_param_len);
foreach (byte byte_elem in _score_param)
{
    w.Write(byte_elem);
}
w.Write(_gk_pos._x);
w.Write(_gk_pos._y);
w.Write(_gk_pos._z);
w.Write(_gk_euler_angle._x);
w.Write(_gk_euler_angle._y);
w.Write(_gk_euler_angle._z);
w.Write(_gk_ani_index);
w.Write(_gk_ani_time);
w.Write(_ball_pos._x);
w.Write(_ball_pos._y);
w.Write(_ball_pos._z);
w.Write(_situation_index);
w.Write(_KickSequence);
        }
    }



        // BroadcastAttackerShoot
    public class BroadcastAttackerShoot : SendPacket, ReceivedPacket
    {
        public vector3 _at_pos = new vector3();
        public vector3 _at_euler_angle = new vector3();
        public byte _at_ani_index = 0;
        public float _at_ani_time = 0f;
        public vector3 _ball_pos = new vector3();

        public const ushort ID = 3005;
        public BroadcastAttackerShoot() { }
        public BroadcastAttackerShoot(vector3 at_pos, vector3 at_euler_angle, byte at_ani_index, float at_ani_time, vector3 ball_pos)
        {
        this._at_pos = at_pos;this._at_euler_angle = at_euler_angle;this._at_ani_index = at_ani_index;this._at_ani_time = at_ani_time;this._ball_pos = ball_pos;
        }

        public BroadcastAttackerShoot(BinaryReader r)
        {
            Read(r);
        }


        public static readonly field_info[] finfo = {
            new field_info(typeof(BroadcastAttackerShoot).GetField("_at_pos"), data_type.TYPE_VECTOR3, null, 0, 0, data_type.TYPE_NONE),
new field_info(typeof(BroadcastAttackerShoot).GetField("_at_euler_angle"), data_type.TYPE_VECTOR3, null, 0, 0, data_type.TYPE_NONE),
new field_info(typeof(BroadcastAttackerShoot).GetField("_at_ani_index"), data_type.TYPE_UINT8, null, 0, 0, data_type.TYPE_NONE),
new field_info(typeof(BroadcastAttackerShoot).GetField("_at_ani_time"), data_type.TYPE_SINGLE, null, 0, 0, data_type.TYPE_NONE),
new field_info(typeof(BroadcastAttackerShoot).GetField("_ball_pos"), data_type.TYPE_VECTOR3, null, 0, 0, data_type.TYPE_NONE)
};
        public void Read(BinaryReader r)
        {
            // The body is 41 bytes: two vectors, an index byte, a float time, then the ball
            // vector.
            _at_pos = new vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
_at_euler_angle = new vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
_at_ani_index = r.ReadByte();
_at_ani_time = r.ReadSingle();
_ball_pos = new vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
        }

        override public ushort Length
        {
            get
            {
                // The size is fixed because every field has a fixed width: 4 + 12 + 12 + 1 + 4 +
                // 12 = 45 bytes.
                int len = 4;
                len += 12;
len += 12;
len += 1;
len += 4;
len += 12;

                return Convert.ToUInt16(len);
            }
        }

        override public void Write(BinaryWriter w, byte flag)
        {
            w.Write(Length);
            w.Write(ID);
            w.Write(_at_pos._x);
w.Write(_at_pos._y);
w.Write(_at_pos._z);
w.Write(_at_euler_angle._x);
w.Write(_at_euler_angle._y);
w.Write(_at_euler_angle._z);
w.Write(_at_ani_index);
w.Write(_at_ani_time);
w.Write(_ball_pos._x);
w.Write(_ball_pos._y);
w.Write(_ball_pos._z);
        }
    }



        // UpdateCostume
    public class UpdateCostume : SendPacket
    {
        public CostumeInfo _costume = new CostumeInfo();

        public const ushort ID = 3006;
        public UpdateCostume() { }
        public UpdateCostume(CostumeInfo costume)
        {
        _costume = costume;
        }


        public static readonly field_info[] finfo = {
            new field_info(typeof(UpdateCostume).GetField("_costume"), data_type.TYPE_STRUCT, CostumeInfo.finfo, 0, 0, data_type.TYPE_NONE)
};

        override public ushort Length
        {
            get
            {
                int len = 4;
                // The costume's size comes from CostumeInfo.Length, which has to agree with what
                // _costume.Write emits for the header to be right.
                len+=_costume.Length;

                return Convert.ToUInt16(len);
            }
        }

        override public void Write(BinaryWriter w, byte flag)
        {
            w.Write(Length);
            w.Write(ID);
            _costume.Write(w);
        }
    }



        // StageInfo
    public class StageInfo : SendPacket
    {
        /// <summary>
        /// Capacity 50 only presizes the list, which starts empty. Length counts the entries
        /// actually added, so the bytes sent are exactly what the caller put in.
        /// </summary>
        public List<byte> _stage_info = new List<byte>(50);

        public const ushort ID = 3007;
        public StageInfo() { }
        

        public static readonly field_info[] finfo = {
            new field_info(typeof(StageInfo).GetField("_stage_info"), data_type.TYPE_SARRAY, null, 20, 0, data_type.TYPE_UINT8)
};

        override public ushort Length
        {
            get
            {
                int len = 4;
                len += 1 * _stage_info.Count;

                return Convert.ToUInt16(len);
            }
        }

        override public void Write(BinaryWriter w, byte flag)
        {
            w.Write(Length);
            w.Write(ID);
            foreach (byte byte_elem in _stage_info)
{
    w.Write(byte_elem);
}
        }
    }



        // LoadGame
    public class LoadGame : ReceivedPacket
    {
        public List<byte> _stage_info;

        public const ushort ID = 3008;
        public LoadGame() { }
        public LoadGame(BinaryReader r)
        {
            Read(r);
        }


        public static readonly field_info[] finfo = {
            new field_info(typeof(LoadGame).GetField("_stage_info"), data_type.TYPE_SARRAY, null, 20, 0, data_type.TYPE_UINT8)
};
        public void Read(BinaryReader r)
        {
            // Reads a fixed 50-byte block. BinaryReader.ReadBytes returns a shorter array instead
            // of throwing when the stream ends early, so the list can hold fewer than 50 bytes.
            _stage_info = new List<byte>(r.ReadBytes(50));
        }
    }



        // LoadComplete
    public class LoadComplete : SendPacket
    {
        
        public const ushort ID = 3009;
        public LoadComplete() { }
        

        public static readonly field_info[] finfo = {
};

        override public ushort Length
        {
            get
            {
                // Header only: the whole packet is its 4-byte length and ID.
                int len = 4;
                

                return Convert.ToUInt16(len);
            }
        }

        override public void Write(BinaryWriter w, byte flag)
        {
            w.Write(Length);
            w.Write(ID);
            
        }
    }



        // BroadcastChatMsg
    public class BroadcastChatMsg : SendPacket , ReceivedPacket
    {
        public uint _chatIndex = 0;

        public const ushort ID = 3010;
        public BroadcastChatMsg() { }
        public BroadcastChatMsg(uint chatIndex)
        {
        _chatIndex = chatIndex;
        }

        public BroadcastChatMsg(BinaryReader r)
        {
            Read(r);
        }


        public static readonly field_info[] finfo = {
            new field_info(typeof(BroadcastChatMsg).GetField("_chatIndex"), data_type.TYPE_UINT32, null, 0, 0, data_type.TYPE_NONE, 1, 20, true)
};
        public void Read(BinaryReader r)
        {
            _chatIndex = r.ReadUInt32();
        }

        override public ushort Length
        {
            get
            {
                // 4 header bytes plus 4 for the uint index gives 8.
                int len = 4;
                len += 4;

                return Convert.ToUInt16(len);
            }
        }

        override public void Write(BinaryWriter w, byte flag)
        {
            w.Write(Length);
            w.Write(ID);
            w.Write(_chatIndex);
        }
    }



        // RequestGift
    public class RequestGift : SendPacket
    {
        public int _gameId = 0;
        public byte _saleCode = 0;
        /// <summary>
        /// Written raw with no count prefix, while Length assumes exactly 64 bytes. The caller must
        /// fill the list to 64 entries for the header to match the bytes written.
        /// </summary>
        public List<byte> _uuid = new List<byte>(64);

        public const ushort ID = 0x00000303;
        public RequestGift() { }
        

        override public ushort Length
        {
            get
            {
                // 4 + 64 + 4 + 1 = 73. The wire order is uuid, gameId, saleCode, which differs
                // from the field declarations.
                int len = 4;
                len += 64;
len += 4;
len += 1;

                return Convert.ToUInt16(len);
            }
        }

        override public void Write(BinaryWriter w, byte flag)
        {
            w.Write(Length);
            w.Write(ID);
            foreach (byte byte_elem in _uuid)
{
    w.Write(byte_elem);
}
w.Write(_gameId);
w.Write(_saleCode);
        }
    }


        /// <summary>
        /// An 8-byte record of two 32-bit integers, index then amount, read one after another by
        /// ReplyGift.
        /// </summary>
        public class ItemInfo
    {
        public int _itemIndex = 0;
        public int _itemAmount = 0;

        
        public ItemInfo() { }
        public ItemInfo(BinaryReader r)
        {
            Read(r);
        }


        public void Read(BinaryReader r)
        {
            _itemIndex = r.ReadInt32();
            _itemAmount = r.ReadInt32();
        }

        public void Write(BinaryWriter w)
        {
            w.Write(_itemIndex);
            w.Write(_itemAmount);
        }
    }



        // ReplyGift
    public class ReplyGift : ReceivedPacket
    {
        public sbyte _result = 0;
        public byte _itemCount = 0;
        public List<ItemInfo> _itemList = new List<ItemInfo>();

        public const ushort ID = 0x00000304;
        public ReplyGift() { }
        
        public ReplyGift(BinaryReader r)
        {
            Read(r);
        }



        public void Read(BinaryReader r)
        {
            // The result is signed. The count byte after it says how many 8-byte ItemInfo records
            // follow.
            _result = r.ReadSByte();
            _itemCount = r.ReadByte();
            // The byte counter matches the byte count, allowing up to 255 items. Records are
            // appended to the existing list.
            for (byte i = 0; i < _itemCount; i++)
            {
                _itemList.Add(new ItemInfo(r));
            }
            
        }

        
    }



        // Briraren_CS_BUY_ITEM_REG_V2
    public class Briraren_CS_BUY_ITEM_REG_V2 : SendPacket
    {
        public int _gid = 0;
        public int _itemPrice = 0;
        public byte _saleCode = 0;
        public byte _companyCode = 0;
        /// <summary>
        /// Each byte list is written raw with no prefix. Length assumes every list is full to the
        /// size passed to its constructor: 64, 64, 20, 40, 12 and 20 bytes.
        /// </summary>
        public List<byte> _phoneNumber = new List<byte>(64);
        public List<byte> _udid = new List<byte>(64);
        public List<byte> _phoneModel = new List<byte>(20);
        public List<byte> _itemName = new List<byte>(40);
        public List<byte> _itemPayCode = new List<byte>(12);
        public List<byte> _appId = new List<byte>(20);

        public const ushort ID = 0x0210;
        public Briraren_CS_BUY_ITEM_REG_V2() { }
        

        override public ushort Length
        {
            get
            {
                // 4 + 64 + 64 + 20 + 4 + 40 + 4 + 12 + 1 + 20 + 1 = 234. The terms follow the
                // order in which Write emits the fields.
                int len = 4;
                len += 64;
len += 64;
len += 20;
len += 4;
len += 40;
len += 4;
len += 12;
len += 1;
len += 20;
len += 1;

                return Convert.ToUInt16(len);
            }
        }

        override public void Write(BinaryWriter w, byte flag)
        {
            w.Write(Length);
            w.Write(ID);
            // The wire order interleaves the byte blocks with the integers and codes instead of
            // following the declarations: phoneNumber, udid, phoneModel, gid, itemName, itemPrice,
            // itemPayCode, saleCode, appId, companyCode.
            foreach (byte byte_elem in _phoneNumber)
{
    w.Write(byte_elem);
}
foreach (byte byte_elem in _udid)
{
    w.Write(byte_elem);
}
foreach (byte byte_elem in _phoneModel)
{
    w.Write(byte_elem);
}
w.Write(_gid);
foreach (byte byte_elem in _itemName)
{
    w.Write(byte_elem);
}
w.Write(_itemPrice);
foreach (byte byte_elem in _itemPayCode)
{
    w.Write(byte_elem);
}
w.Write(_saleCode);
foreach (byte byte_elem in _appId)
{
    w.Write(byte_elem);
}
w.Write(_companyCode);
        }
    }



        // Briraren_SC_BUY_ITEM_REG_V2
    public class Briraren_SC_BUY_ITEM_REG_V2 : ReceivedPacket
    {
        /// <summary>
        /// A single signed status byte makes up the whole body.
        /// </summary>
        public sbyte _ack = 0;

        public const ushort ID = 0x0211;
        public Briraren_SC_BUY_ITEM_REG_V2() { }
        
        public Briraren_SC_BUY_ITEM_REG_V2(BinaryReader r)
        {
            Read(r);
        }


        public void Read(BinaryReader r)
        {
            _ack = r.ReadSByte();
        }

        
    }



        // ReplyKick
    public class ReplyKick : ReceivedPacket
    {
        public int _myKickSequence = 0;
        public int _opponentKickSequence = 0;
        public int _opponentLatency = 0;
        public int _opponentNetworkType = 0;

        public const ushort ID = 3015;
        public ReplyKick() { }
        public ReplyKick(BinaryReader r)
        {
            Read(r);
        }


        /// <summary>
        /// Lists the four integers in the same order Read takes them.
        /// </summary>
        public static readonly field_info[] finfo = {
            new field_info(typeof(ReplyKick).GetField("_myKickSequence"), data_type.TYPE_SINT32, null, 0, 0, data_type.TYPE_NONE, 1, 20, true),
new field_info(typeof(ReplyKick).GetField("_opponentKickSequence"), data_type.TYPE_SINT32, null, 0, 0, data_type.TYPE_NONE, 1, 20, true),
new field_info(typeof(ReplyKick).GetField("_opponentLatency"), data_type.TYPE_SINT32, null, 0, 0, data_type.TYPE_NONE, 1, 20, true),
new field_info(typeof(ReplyKick).GetField("_opponentNetworkType"), data_type.TYPE_SINT32, null, 0, 0, data_type.TYPE_NONE, 1, 20, true)
};
        public void Read(BinaryReader r)
        {
            // The body is 16 bytes: four 32-bit integers read back to back.
            _myKickSequence = r.ReadInt32();
_opponentKickSequence = r.ReadInt32();
_opponentLatency = r.ReadInt32();
_opponentNetworkType = r.ReadInt32();
        }
    }

}
