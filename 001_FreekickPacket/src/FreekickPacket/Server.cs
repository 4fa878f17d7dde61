/*
 * Serializes three small network records (a server address, a server identity and a score entry)
 * to and from binary streams. Each class has a BinaryReader constructor that calls Read, a Write
 * that emits the fields in the same order Read consumes them, and a Length that gives the byte
 * count Write produces. Strings are UTF-8 with a one-byte length prefix, and numbers use
 * BinaryWriter's fixed little-endian sizes. Each finfo table lists the same fields, in the same
 * order, as reflection descriptors for CalviLor. Any change to a field must be made in Read,
 * Write, Length and finfo together, or the stream will fall out of step.
 */
using System;
using System.IO;
using System.Text;

namespace FreekickPacket {
	public class ServerAddress {
		public ServerAddress() {
		}
		
		/// <summary>
		/// Parses straight from the stream, so the reader must already sit at the first byte of an
		/// address record; afterwards it sits just past the port.
		/// </summary>
		public ServerAddress(BinaryReader r) {
			Read(r);
		}
		
		public string _ip = string.Empty;
		public ushort _port;
		
		/// <summary>
		/// GetField finds these public fields by name and returns null if one is renamed, so these
		/// strings must follow the field names.
		/// </summary>
		public static readonly CalviLor.field_info[] finfo = {
			new CalviLor.field_info(typeof(ServerAddress).GetField("_ip"), CalviLor.data_type.TYPE_STR8, null, 0, 0, CalviLor.data_type.TYPE_NONE, 4, 16, true, null),
			new CalviLor.field_info(typeof(ServerAddress).GetField("_port"), CalviLor.data_type.TYPE_UINT16, null, 0, 0, CalviLor.data_type.TYPE_NONE, 0, 0, false, null),
		};
		
		public void Read(BinaryReader r) {
			// The first byte gives the number of UTF-8 bytes that follow, from 0 to 255; a zero
			// prefix yields an empty string.
			this._ip = System.Text.Encoding.UTF8.GetString(r.ReadBytes(r.ReadByte()));
			this._port = r.ReadUInt16();
		}
		
		/// <summary>
		/// Example: with _ip "abc" this is 1 prefix + 3 text bytes + 2 port bytes = 6.
		/// Convert.ToUInt16 throws OverflowException above 65535.
		/// </summary>
		public ushort Length {
			get {
				int len = 0;
				len += 1 + Encoding.UTF8.GetByteCount(_ip);
				len += 2;
				
				return System.Convert.ToUInt16(len);
			}
		}
		
		public void Write(BinaryWriter w) {
			byte[] ipBytes = System.Text.Encoding.UTF8.GetBytes(_ip);
			// The prefix counts encoded bytes, not characters, matching what Read passes to
			// ReadBytes.
			w.Write((byte)ipBytes.Length);
			w.Write(ipBytes);
			w.Write(_port);
		}
	}
}

namespace FreekickPacket {
	public class ServerIdentity {
		public ServerIdentity() {
		}
		
		public ServerIdentity(BinaryReader r) {
			Read(r);
		}
		
		public int _server_type;
		public int _server_index;
		
		public static readonly CalviLor.field_info[] finfo = {
			new CalviLor.field_info(typeof(ServerIdentity).GetField("_server_type"), CalviLor.data_type.TYPE_SINT32, null, 0, 0, CalviLor.data_type.TYPE_NONE, 0, 0, false, null),
			new CalviLor.field_info(typeof(ServerIdentity).GetField("_server_index"), CalviLor.data_type.TYPE_SINT32, null, 0, 0, CalviLor.data_type.TYPE_NONE, 0, 0, false, null),
		};
		
		public void Read(BinaryReader r) {
			this._server_type = r.ReadInt32();
			this._server_index = r.ReadInt32();
		}
		
		/// <summary>
		/// Always 8: two 4-byte ints, with no variable part.
		/// </summary>
		public ushort Length {
			get {
				int len = 0;
				len += 4;
				len += 4;
				
				return System.Convert.ToUInt16(len);
			}
		}
		
		public void Write(BinaryWriter w) {
			w.Write(_server_type);
			w.Write(_server_index);
		}
	}
}

namespace FreekickPacket {
	public class ScoreInfo {
		public ScoreInfo() {
		}
		
		public ScoreInfo(BinaryReader r) {
			Read(r);
		}
		
		/// <summary>
		/// Fills the fields directly so a score entry can be built and then written.
		/// </summary>
		public ScoreInfo(string id, string country, int league, int grade, int score, uint ranking) {
			_id = id;
			_country = country;
			_league = league;
			_grade = grade;
			_score = score;
			_ranking = ranking;
		}
		
		public string _id = string.Empty;
		public string _country = string.Empty;
		public int _league;
		public int _grade;
		public int _score;
		public uint _ranking;
		
		public static readonly CalviLor.field_info[] finfo = {
			new CalviLor.field_info(typeof(ScoreInfo).GetField("_id"), CalviLor.data_type.TYPE_STR8, null, 0, 0, CalviLor.data_type.TYPE_NONE, 4, 16, true, null),
			new CalviLor.field_info(typeof(ScoreInfo).GetField("_country"), CalviLor.data_type.TYPE_STR8, null, 0, 0, CalviLor.data_type.TYPE_NONE, 2, 2, true, null),
			new CalviLor.field_info(typeof(ScoreInfo).GetField("_league"), CalviLor.data_type.TYPE_SINT32, null, 0, 0, CalviLor.data_type.TYPE_NONE, 0, 0, false, null),
			new CalviLor.field_info(typeof(ScoreInfo).GetField("_grade"), CalviLor.data_type.TYPE_SINT32, null, 0, 0, CalviLor.data_type.TYPE_NONE, 0, 0, false, null),
			new CalviLor.field_info(typeof(ScoreInfo).GetField("_score"), CalviLor.data_type.TYPE_SINT32, null, 0, 0, CalviLor.data_type.TYPE_NONE, 0, 0, false, null),
			new CalviLor.field_info(typeof(ScoreInfo).GetField("_ranking"), CalviLor.data_type.TYPE_UINT32, null, 0, 0, CalviLor.data_type.TYPE_NONE, 0, 0, false, null),
		};
		
		/// <summary>
		/// Reads both prefixed strings first, then the four 4-byte numbers, in Write's order.
		/// </summary>
		public void Read(BinaryReader r) {
			this._id = System.Text.Encoding.UTF8.GetString(r.ReadBytes(r.ReadByte()));
			this._country = System.Text.Encoding.UTF8.GetString(r.ReadBytes(r.ReadByte()));
			this._league = r.ReadInt32();
			this._grade = r.ReadInt32();
			this._score = r.ReadInt32();
			this._ranking = r.ReadUInt32();
		}
		
		/// <summary>
		/// Example: a 2-byte _id and a 2-byte _country give (1+2) + (1+2) + 4*4 = 22.
		/// </summary>
		public ushort Length {
			get {
				int len = 0;
				len += 1 + Encoding.UTF8.GetByteCount(_id);
				len += 1 + Encoding.UTF8.GetByteCount(_country);
				len += 4;
				len += 4;
				len += 4;
				len += 4;
				
				return System.Convert.ToUInt16(len);
			}
		}
		
		public void Write(BinaryWriter w) {
			byte[] idBytes = System.Text.Encoding.UTF8.GetBytes(_id);
			w.Write((byte)idBytes.Length);
			w.Write(idBytes);
			byte[] countryBytes = System.Text.Encoding.UTF8.GetBytes(_country);
			w.Write((byte)countryBytes.Length);
			w.Write(countryBytes);
			w.Write(_league);
			w.Write(_grade);
			w.Write(_score);
			w.Write(_ranking);
		}
	}
}
