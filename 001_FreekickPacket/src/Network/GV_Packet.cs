/*
 * Builds and parses the fixed-layout binary messages exchanged with the game server for gifts,
 * error-message lookup, server-address lookup and in-app purchase registration. Every message
 * starts with a 4-byte header: a short total length at offset 0 and a short command code at offset
 * 2. Server replies add a signed ack byte at offset 4, which the static Get...FromHeader helpers
 * read. Each CS class writes its fields into a zero-filled array of fixed size in one constructor
 * and exposes it through Packet, and each SC class reads its fields from a received array in its
 * constructor. EncodeBase64 can rewrap any built packet so its body travels as Base64 text.
 */
using UnityEngine;
using System;
using System.Text;

namespace Network
{
	/// <summary>
	/// Holds the command codes, ack codes and field widths shared by the nested message classes;
	/// the constructor stores nothing, so all use goes through the static members and nested types.
	/// </summary>
	public class GV_Packet
	{
		// 공통
		public const short LenUUID = 64;
		/// <summary>
		/// Fixed byte widths of text fields: each string is UTF-8 encoded, cut at this width, and
		/// padded by the zero bytes a new array already holds.
		/// </summary>
		public const short LenUDID = 64;
		public const short LenPhoneNumber = 64;
		public const short LenPhoneModel = 20;
		
		// 선물 요청
		public const short PG_CS_REQUEST_GIFT = (0x0300 | 0x03);
		/// <summary>
		/// Command codes put the group in the high byte and the message in the low byte; the reply
		/// code is the request code plus one, so 0x0303 asks and 0x0304 answers.
		/// </summary>
		public const short PG_SC_REQUEST_GIFT = (0x0300 | 0x04);

		// [2] 예외처리 메시지 받기
		public const short PG_CS_GET_EXCEPTION_MESSAGE = ((0x01 << 8) | 4);
		/// <summary>
		/// (0x01 &lt;&lt; 8) | 5 = 0x0105, the same high-byte/low-byte layout as the 0x0300 form
		/// above.
		/// </summary>
		public const short PG_SC_GET_EXCEPTION_MESSAGE = ((0x01 << 8) | 5);
		
		// [3] 서버 정보 가져오기 버전 1
		public const short PG_CS_GET_SERVER_INFO_V1 = ((0x01 << 8) | 8);
		public const short PG_SC_GET_SERVER_INFO_V1 = ((0x01 << 8) | 9);

        // [0] 항목 구매 요청  (안드로이드, TStore)
        public const short PG_CS_BUY_ITEM_ANDROID_REQUEST_V3 = ((0x02 << 8) | 20);
        /// <summary>
        /// Purchase messages use group 0x02: 0x0214 goes out and 0x0215 comes back.
        /// </summary>
        public const short PG_SC_BUY_ITEM_ANDROID_REQUEST_V3 = ((0x02 << 8) | 21);

        // [2] 항목 구매 결과 (안드로이드, TStore)
        public const short PG_CS_BUY_ITEM_ANDROID_RESULT_V3 = ((0x02 << 8) | 22);
        /// <summary>
        /// Result report: 0x0216 out, 0x0217 back.
        /// </summary>
        public const short PG_SC_BUY_ITEM_ANDROID_RESULT_V3 = ((0x02 << 8) | 23);
		
        // [3] 항목 구매 등록 (안드로이드, TStore)
        public const short PG_CS_BUY_ITEM_REG_V3 = ((0x02 << 8) | 18);
        /// <summary>
        /// Registration codes sit below the request codes: 0x0212 out, 0x0213 back.
        /// </summary>
        public const short PG_SC_BUY_ITEM_REG_V3 = ((0x02 << 8) | 19);

		////////////////////////////////////////////////////////////////////////////
		// ACK
		public const sbyte ACK_OK = 1;
		/// <summary>
		/// Ack values appear at offset 4 of a reply; only ACK_OK is positive, and each negative
		/// value marks a different failure kind.
		/// </summary>
		public const sbyte ACK_ERROR = -1;
		public const sbyte ACK_DB_ERROR = -2;
		public const sbyte ACK_NO_DATA = -3;
		public const sbyte ACK_INVALID_DATA = -4;
		public const sbyte ACK_EXCEED_DATA = -5;
        public const sbyte ACK_EXCEED_BUY_LIMIT_MONTH = -6;
        public const sbyte ACK_EXCEED_BUY_LIMIT_DAY = -7;
        public const sbyte ACK_DENY_CHARGE_USER = -8;
        public const sbyte ACK_DENY_CHARGE_IP = -9;
        public const sbyte ACK_EXCEED_DATA_PAY = -10;
		
		////////////////////////////////////////////////////////////////////////////
		// Header
		public const short HeaderLength = sizeof (short);
		/// <summary>
		/// Both header fields are 2 bytes, so a request body starts at offset 4 and a reply's
		/// payload starts at 5, after the ack byte. BitConverter uses the host byte order both when
		/// writing and when reading these fields.
		/// </summary>
		public const short HeaderCommand = sizeof (short);

		////////////////////////////////////////////////////////////////////////////
		public GV_Packet ()
		{ }

		////////////////////////////////////////////////////////////////////////////
		public static short GetLengthFromHeader (byte[] packet)
		{ return BitConverter.ToInt16 (packet, 0); }
		
		////////////////////////////////////////////////////////////////////////////
		public static short GetCommandFromHeader (byte[] packet)
		{ return BitConverter.ToInt16 (packet, HeaderLength); }

		////////////////////////////////////////////////////////////////////////////
		public static sbyte GetAckFromHeader (byte[] packet)
		{ return (sbyte)packet[HeaderLength + HeaderCommand]; }

		////////////////////////////////////////////////////////////////////////////
		public static byte[] EncodeBase64 (byte[] srcPacket)
		{
			// Change encrypt
			short rPG = GetCommandFromHeader (srcPacket);
			
			// The body is everything after the 4-byte header; for a 73-byte packet that is 69
			// bytes. A packet shorter than 4 bytes gives a negative length and the array
			// allocation throws.
			int iDataByteLength = srcPacket.Length - HeaderLength - HeaderCommand;
			byte[] pbData = new byte[iDataByteLength];
			// The body is copied out before encoding, so the source packet stays unchanged.
			Array.Copy (srcPacket, HeaderLength + HeaderCommand, pbData, 0, iDataByteLength);
			
			// Base64
			byte[] enBuffer = 
				Encoding.ASCII.GetBytes (Convert.ToBase64String (pbData));

			// Header (packet length, pg)
			int idx = 0;
			// The length field here counts only the Base64 text, not the header: a 69-byte body
			// becomes 4 * ceil(69/3) = 92 ASCII bytes, so the field holds 92 and the result is 96
			// bytes long. The cast to short keeps only the low 16 bits of the count.
			short encryptPacketLength = (short)enBuffer.Length;
			// The new array is sized for the header plus the encoded text, so it can be longer
			// than the source packet.
			byte[] encryptPacket = new byte[encryptPacketLength + GV_Packet.HeaderLength + GV_Packet.HeaderCommand];
			
			// Length
			BitConverter
				.GetBytes (encryptPacketLength)
				.CopyTo (encryptPacket, idx);
			// The command code goes back at offset 2, so GetCommandFromHeader reads the wrapped
			// packet the same way it reads the original.
			idx += HeaderLength;

			// PG
			BitConverter
				.GetBytes (rPG)
				.CopyTo (encryptPacket, idx);
			idx += HeaderCommand;
			
			// Data
			Array.Copy (
				enBuffer, 0,
				encryptPacket, idx,
				encryptPacketLength
				);

			// A new array is returned; the caller's packet is not modified.
			return encryptPacket;
		}

		
		////////////////////////////////////////////////////////////////////////////
		// 선물 요청
		public class CSRequestGift
		{
			// PG
			// UUID
			private byte[] _packet;
			
			/// <summary>
			/// Lays out 73 bytes: header (0..3), ID as UTF-8 in 64 bytes (4..67), gameID as a
			/// 4-byte int (68..71), saleCode (72).
			/// </summary>
			public CSRequestGift (string ID, int gameID, byte saleCode)
			{
				// The header length is the whole buffer, header included: 4 + 64 + 4 + 1 = 73.
				short lengthRecvBuffer = 73;	// 항상 큰 값으로 수신 (58 -> 59 -> 61 -> 73)
				int idx = 0;
				
				// 변경할 변수들
				short pg = GV_Packet.PG_CS_REQUEST_GIFT;
				
				////////////////////////////////////////////////////////////////////////////
				
				// 패킷 영역 생성
				_packet = new byte[lengthRecvBuffer];
				
				////////////////////////////////////////////////////////////////////////////
				
				// 패킷 길이
				BitConverter
					.GetBytes (lengthRecvBuffer)
					.CopyTo (_packet, idx);
				
				idx += GV_Packet.HeaderLength;
				
				////////////////////////////////////////////////////////////////////////////
				
				// 프로토콜
				BitConverter
					.GetBytes (pg)
					.CopyTo (_packet, idx);
				
				idx += GV_Packet.HeaderCommand;

				////////////////////////////////////////////////////////////////////////////
				
				// UUID
				byte[] strField = Encoding.UTF8.GetBytes (ID);
				
				// An ID longer than 64 UTF-8 bytes is cut, possibly in the middle of a multi-byte
				// character; a shorter one leaves trailing zeros. A null ID throws
				// ArgumentNullException from GetBytes.
				Array.Copy (strField, 0, _packet, idx, Math.Min (strField.Length, GV_Packet.LenUUID));
				// The cursor always moves by the full field width, not by the string's length, so
				// later fields keep fixed offsets.
				idx += GV_Packet.LenUUID;


				// gameID
				BitConverter
					.GetBytes (gameID)
					.CopyTo (_packet, idx);
				
				idx += sizeof (int);

				// sale code
				_packet[idx] = saleCode;
                // idx ends at 73, the exact buffer length.
                ++idx;
			}
			
			/// <summary>
			/// Returns the internal array itself, not a copy, so a caller that writes into it
			/// changes this message.
			/// </summary>
			public byte[] Packet
			{ get { return _packet; } }
		}

		
		////////////////////////////////////////////////////////////////////////////
		// 선물 요청 응답
		public class SCRequestGift
		{
			/// <summary>
			/// Sum of the values whose type is 0 among the received gift entries; entries of other
			/// types only go to SaveData.
			/// </summary>
			public int gift_value;

			public SCRequestGift (byte[] packet)
			{
				int idx = GV_Packet.HeaderLength + GV_Packet.HeaderCommand + sizeof (sbyte);	// past the ack byte

				// One unsigned byte gives the entry count (0..255), read at offset 5. Each entry
				// is two 4-byte ints, so the packet must hold at least 6 + 8 * count bytes or
				// ToInt32 throws.
				int count = packet[idx]; idx += 1;

				gift_value = 0;
				for (int i=0; i<count; ++i)
				{
					int type = BitConverter.ToInt32(packet, idx); idx += sizeof(int);
					int value = BitConverter.ToInt32(packet, idx); idx += sizeof(int);

					// Every entry goes to SaveData.PushGiftItem in received order, whatever its
					// type.
					SaveData.PushGiftItem(type, value);

					// Example: entries (0,100), (2,5), (0,50) give gift_value 150.
					if (type == 0)
					{
						gift_value += value;
					}
				}
			}
		}
		
	
		// 에러 메세지 가져오기
		public class CSGetExceptionMessage
		{
			// PG
			private byte[] _packet;
			
			/// <summary>
			/// 12 bytes: header (0..3), gameID at 4..7, ackNum at 8..11.
			/// </summary>
			public CSGetExceptionMessage (int gameID, int ackNum)
			{
				// 4 + 4 + 4 = 12; the header length is the whole packet.
				short lengthBuffer = 12;
				int idx = 0;
				
				// 변수 값들
				short pg = GV_Packet.PG_CS_GET_EXCEPTION_MESSAGE;
				
				////////////////////////////////////////////////////////////////////////////
				
				// 패킷 영역 생성
				_packet = new byte[lengthBuffer];
				
				////////////////////////////////////////////////////////////////////////////
				
				// 패킷 길이
				BitConverter
						.GetBytes (lengthBuffer)
						.CopyTo (_packet, idx);
				
				idx += GV_Packet.HeaderLength;
				
				////////////////////////////////////////////////////////////////////////////
				
				// 프로토콜
				BitConverter
						.GetBytes (pg)
						.CopyTo (_packet, idx);
				
				idx += GV_Packet.HeaderCommand;

				////////////////////////////////////////////////////////////////////////////

				// gameID
				BitConverter
					.GetBytes (gameID)
						.CopyTo (_packet, idx);
				
				// After this step idx is 8, where ackNum is written; the cursor is not advanced
				// again because the buffer ends there.
				idx += sizeof (int);
				
				// ackNum
				BitConverter
					.GetBytes (ackNum)
						.CopyTo (_packet, idx);
					
			}
			
			public byte[] Packet
			{ get { return _packet;} }
		}
		
	
		////////////////////////////////////////////////////////////////////////////
		// 에러 메세지 가져오기 응답
		public class SCGetExceptionMessage
		{
			/// <summary>
			/// The message field has a fixed width of 200 bytes.
			/// </summary>
			const short LenMessage = 200;

			public SCGetExceptionMessage (byte[] packet)
			{
				int idx = GV_Packet.HeaderLength + GV_Packet.HeaderCommand + sizeof (sbyte);	// past the ack byte
				
				// Message
				byte[] byteStrMessage = new byte[LenMessage];
				// The reply must be at least 5 + 200 = 205 bytes long; a shorter array makes
				// Array.Copy throw ArgumentException.
				Array.Copy (packet, idx, byteStrMessage, 0, LenMessage);
				// Zero padding becomes spaces, then Trim strips them from both ends. Zeros inside
				// the text also turn into spaces instead of ending the string.
				Message = Encoding.UTF8.GetString (byteStrMessage).Replace ("\0", " ").Trim();
			}

			public string Message { get; private set; }
		}


		////////////////////////////////////////////////////////////////////////////
		// 서버 정보 가져오기
		public class CSGetServerInfo
		{
			// PG
			private byte[] _packet;
			
			/// <summary>
			/// 73 bytes: header, gameID at 4..7, phone number in 64 bytes at 8..71, one byte at 72.
			/// </summary>
			public CSGetServerInfo (int gameID, string phoneNumber)
			{
				// 4 + 4 + 64 + 1 = 73.
				short lengthRecvBuffer = 73;// 최대(요청, 한방에 받기)
				int idx = 0;
				
				// 변경할 변수들
				short pg = GV_Packet.PG_CS_GET_SERVER_INFO_V1;
				
				////////////////////////////////////////////////////////////////////////////

				// 패킷 영역 생성
				_packet = new byte[lengthRecvBuffer];
				
				////////////////////////////////////////////////////////////////////////////

				// 패킷 길이
				BitConverter
					.GetBytes (lengthRecvBuffer)
					.CopyTo (_packet, idx);
				
				idx += GV_Packet.HeaderLength;
				
				////////////////////////////////////////////////////////////////////////////

				// 프로토콜
				BitConverter
					.GetBytes (pg)
					.CopyTo (_packet, idx);
				
				idx += GV_Packet.HeaderCommand;

				////////////////////////////////////////////////////////////////////////////

				// gameID
				BitConverter
					.GetBytes (gameID)
					.CopyTo (_packet, idx);
				
				idx += sizeof (int);

				// PhoneNumber
				byte[] strPhoneNumber = Encoding.UTF8.GetBytes (phoneNumber);
				// A phone number longer than 64 UTF-8 bytes is cut; a null one throws from
				// GetBytes.
				Array.Copy (strPhoneNumber, 0, _packet, idx, Math.Min (strPhoneNumber.Length, GV_Packet.LenPhoneNumber));
				idx += GV_Packet.LenPhoneNumber;

				// encryption
				_packet[idx] = 0;
				// The last byte is written as 0. The array already held 0 there, so this step only
				// makes the field explicit.
				++idx;
			}
			
			public byte[] Packet
			{ get { return _packet; } }
		}
		
		////////////////////////////////////////////////////////////////////////////
		// 서버 정보 가져오기 응답
		public class SCGetServerInfo
		{
			/// <summary>
			/// Width of the address text field.
			/// </summary>
			const short LenIP = 16;
			
			public SCGetServerInfo (byte[] packet)
			{
				int idx = GV_Packet.HeaderLength + GV_Packet.HeaderCommand + sizeof (sbyte);	// past the ack byte
				
				// IP 어드레스
				byte[] byteStrIP = new byte[LenIP];
				// The IP text sits at offsets 5..20 and the port at 21..22, so a reply needs at
				// least 23 bytes.
				Array.Copy (packet, idx, byteStrIP, 0, LenIP);
				idx += LenIP;
				
				// Zero padding turns into spaces and is trimmed, so an address shorter than 16
				// bytes comes back without trailing characters.
				IP = Encoding.UTF8.GetString (byteStrIP).Replace ("\0", " ").Trim();
				
				// Port
				Port = BitConverter.ToInt16 (packet, idx);
				// The port is read as a signed short, so values above 32767 come back negative.
				idx += sizeof (short);
			}
			
			public string IP
			{ get; private set; }
			
			public short Port
			{ get; private set; }
		}
		
		
		////////////////////////////////////////////////////////////////////////////
		// 아이템 구매 요청 Android용
		public class CSBuyItemAndroidRequest
		{
			const short LenAppVer = 10;
			const short LenItemName = 40;
			const short LenItemPaycode = 12;
			const short LenLvStage = 20;
			
			// PG
			private byte[] _packet;
			
			/// <summary>
			/// Writes thirteen fields in a fixed order. Any string argument that is null throws
			/// from GetBytes, and any string longer than its field is cut.
			/// </summary>
			public CSBuyItemAndroidRequest (
				string UUID, string phoneNumber, string UDID, string phoneModel,
                string appVer, byte saleCode, int gameID, string itemName, string itemPaycode, int itemPrice, string lvStage,
                int curSlot, int lastBuySeq)
			{
				// Sum of the fields written below: 4 + 64*3 + 20 + 10 + 1 + 4 + 40 + 12 + 4 + 20 +
				// 4 + 4 = 315; idx ends at exactly 315.
				short lengthRecvBuffer = 315;	// 최대(요청, 한방에 받기)
				int idx = 0;
				
				// 변경할 변수들
				short pg = GV_Packet.PG_CS_BUY_ITEM_ANDROID_REQUEST_V3;
				
				////////////////////////////////////////////////////////////////////////////
				
				// 패킷 영역 생성
				_packet = new byte[lengthRecvBuffer];
				
				////////////////////////////////////////////////////////////////////////////
				
				// 패킷 길이
				BitConverter
					.GetBytes (lengthRecvBuffer)
					.CopyTo (_packet, idx);
				
				idx += GV_Packet.HeaderLength;
				
				////////////////////////////////////////////////////////////////////////////
				
				// 프로토콜
				BitConverter
					.GetBytes (pg)
					.CopyTo (_packet, idx);
				
				idx += GV_Packet.HeaderCommand;

				////////////////////////////////////////////////////////////////////////////
				
				// UUID
				byte[] strField = Encoding.UTF8.GetBytes (UUID);
				
				Array.Copy (strField, 0, _packet, idx, Math.Min (strField.Length, GV_Packet.LenUUID));
				idx += GV_Packet.LenUUID;
				
				// PhoneNumber
				strField = Encoding.UTF8.GetBytes (phoneNumber);
				Array.Copy (strField, 0, _packet, idx, Math.Min (strField.Length, GV_Packet.LenPhoneNumber));
				idx += GV_Packet.LenPhoneNumber;

				// UDID (32 or 64바이트)
				strField = Encoding.UTF8.GetBytes (UDID);
				// UDID gets the full 64-byte width, so a 32-byte value leaves 32 trailing zeros.
				Array.Copy (strField, 0, _packet, idx, Math.Min (strField.Length, GV_Packet.LenUDID));
				idx += GV_Packet.LenUDID;

				// 폰 모델명
				strField = Encoding.UTF8.GetBytes (phoneModel);
				Array.Copy (strField, 0, _packet, idx, Math.Min (strField.Length, GV_Packet.LenPhoneModel));
				idx += GV_Packet.LenPhoneModel;
				
				// 앱버전
				strField = Encoding.UTF8.GetBytes (appVer);
				Array.Copy (strField, 0, _packet, idx, Math.Min (strField.Length, LenAppVer));
				idx += LenAppVer;

				// Sale Code
				_packet[idx] = saleCode;
				// saleCode sits at offset 226, so the gameID that follows starts at 227 with no
				// alignment padding.
				++idx;

				// Game ID
				BitConverter
					.GetBytes (gameID)
					.CopyTo (_packet, idx);
				
				idx += sizeof (int);
				
				// 아이템명
				strField = Encoding.UTF8.GetBytes (itemName);
				Array.Copy (strField, 0, _packet, idx, Math.Min (strField.Length, LenItemName));
				idx += LenItemName;
				
				// 아이템코드
				strField = Encoding.UTF8.GetBytes (itemPaycode);
				Array.Copy (strField, 0, _packet, idx, Math.Min (strField.Length, LenItemPaycode));
				// The item code occupies 271..282; the price follows at 283..286.
				idx += LenItemPaycode;
				
				// 구매금액
				BitConverter
					.GetBytes (itemPrice)
						.CopyTo (_packet, idx);
				
				idx += sizeof (int);
				
				// 게임 스테이지
				strField = Encoding.UTF8.GetBytes (lvStage);
				Array.Copy (strField, 0, _packet, idx, Math.Min (strField.Length, LenLvStage));
				idx += LenLvStage;

				// 현재 페이 슬롯
				BitConverter
					.GetBytes (curSlot)
						.CopyTo (_packet, idx);
				
				// curSlot at 307..310 and lastBuySeq at 311..314 close the packet.
				idx += sizeof (int);

				// 최근 구매한 Seq
				BitConverter
					.GetBytes (lastBuySeq)
						.CopyTo (_packet, idx);
				
				idx += sizeof (int);
			}
			
			public byte[] Packet
			{ get { return _packet;} }
		}
		
		////////////////////////////////////////////////////////////////////////////
		// 아이템 구매 요청 응답 Android용
		public class SCBuyItemAndroidRequest
		{			
			/// <summary>
			/// Reads the 4-byte BuySeq at offsets 5..8; the reply must be at least 9 bytes.
			/// </summary>
			public SCBuyItemAndroidRequest (byte[] packet)
			{
				int idx = GV_Packet.HeaderLength + GV_Packet.HeaderCommand + sizeof (sbyte);	// past the ack byte
				
				BuySeq = BitConverter.ToInt32(packet, idx);
				idx += sizeof (int);
			}
			
			public int BuySeq { get; private set; }
		}

		////////////////////////////////////////////////////////////////////////////
		// 아이템 구매 결과 Android용
		public class CSBuyItemAndroidResult
		{		
			// PG
			private byte[] _packet;
			
			/// <summary>
			/// Field order: header, UUID, phone number, UDID, gameID, buySeq, the result byte,
			/// errCode, subErrCode.
			/// </summary>
			public CSBuyItemAndroidResult (
				string UUID, string phoneNumber, string UDID, int gameID,
				int buySeq, byte result, int errCode, int subErrCode)
			{
				// 4 + 64*3 + 4 + 4 + 1 + 4 + 4 = 213.
				short lengthRecvBuffer = 213;	// 최대(요청, 한방에 받기)
				int idx = 0;
				
				// 변경할 변수들
				short pg = GV_Packet.PG_CS_BUY_ITEM_ANDROID_RESULT_V3;


				////////////////////////////////////////////////////////////////////////////

				// 패킷 영역 생성
				_packet = new byte[lengthRecvBuffer];
				
				////////////////////////////////////////////////////////////////////////////
				
				// 패킷 길이
				BitConverter
						.GetBytes (lengthRecvBuffer)
						.CopyTo (_packet, idx);
				
				idx += GV_Packet.HeaderLength;
				
				////////////////////////////////////////////////////////////////////////////
				
				// 프로토콜
				BitConverter
						.GetBytes (pg)
						.CopyTo (_packet, idx);
				
				idx += GV_Packet.HeaderCommand;

				////////////////////////////////////////////////////////////////////////////
				
				// UUID
				byte[] strField = Encoding.UTF8.GetBytes (UUID);
				
				Array.Copy (strField, 0, _packet, idx, Math.Min (strField.Length, GV_Packet.LenUUID));
				idx += GV_Packet.LenUUID;
				
				// PhoneNumber
				strField = Encoding.UTF8.GetBytes (phoneNumber);
				Array.Copy (strField, 0, _packet, idx, Math.Min (strField.Length, GV_Packet.LenPhoneNumber));
				idx += GV_Packet.LenPhoneNumber;

				// UDID (32 or 64바이트)
				strField = Encoding.UTF8.GetBytes (UDID);
				Array.Copy (strField, 0, _packet, idx, Math.Min (strField.Length, GV_Packet.LenUDID));
				idx += GV_Packet.LenUDID;

				// gameID
				BitConverter
						.GetBytes (gameID)
						.CopyTo (_packet, idx);
				
				idx += sizeof (int);
				
				// idBuy
				BitConverter
						.GetBytes (buySeq)
						.CopyTo (_packet, idx);

				// gameID fills 196..199 and buySeq 200..203, so the result byte lands at 204.
				idx += sizeof (int);
				
				// result
				_packet[idx] = result;
				++idx;
				
				// ERRNO
				BitConverter
						.GetBytes (errCode)
						.CopyTo (_packet, idx);

				idx += sizeof (int);
				
				// SUB ERRNO
				BitConverter
						.GetBytes (subErrCode)
						.CopyTo (_packet, idx);

				// errCode fills 205..208 and subErrCode 209..212, ending at the buffer's last
				// byte.
				idx += sizeof (int);
			}
			
			public byte[] Packet
			{ get { return _packet; } }
		}

		////////////////////////////////////////////////////////////////////////////
		// 아이템 구매 요청 멀티스토어 공통
		public class CSBuyItemReg
		{
			const short LenAppVer = 10;
			const short LenItemName = 40;
			const short LenItemPaycode = 12;
			const short LenLvStage = 20;
			const short LenAppID = 20;
			
			// PG
			private byte[] _packet;
			
			/// <summary>
			/// The field order differs from CSBuyItemAndroidRequest: gameID follows the phone model
			/// directly, the price comes before the item code, and appID and companyCode are added.
			/// </summary>
			public CSBuyItemReg (
				string UUID, string phoneNumber, string UDID, string phoneModel, 
				int gameID, string itemName, int itemPrice, string itemPaycode, byte saleCode, string appID,
				string appVer, string lvStage, int curSlot, byte companyCode)
			{
				// 4 + 64*3 + 20 + 4 + 40 + 4 + 12 + 1 + 20 + 10 + 20 + 4 + 1 = 332.
				short lengthRecvBuffer = 332;	// 최대(요청, 한방에 받기)
				int idx = 0;
				
				// 변경할 변수들
				short pg = GV_Packet.PG_CS_BUY_ITEM_REG_V3;
								
				////////////////////////////////////////////////////////////////////////////
				
				// 패킷 영역 생성
				_packet = new byte[lengthRecvBuffer];
				
				////////////////////////////////////////////////////////////////////////////
				
				// 패킷 길이
				BitConverter
					.GetBytes (lengthRecvBuffer)
					.CopyTo (_packet, idx);
				
				idx += GV_Packet.HeaderLength;
				
				////////////////////////////////////////////////////////////////////////////
				
				// 프로토콜
				BitConverter
					.GetBytes (pg)
					.CopyTo (_packet, idx);
				
				idx += GV_Packet.HeaderCommand;

				////////////////////////////////////////////////////////////////////////////
				
				// UUID
				byte[] strField = Encoding.UTF8.GetBytes (UUID);
				
				Array.Copy (strField, 0, _packet, idx, Math.Min (strField.Length, GV_Packet.LenUUID));
				idx += GV_Packet.LenUUID;
				
				// PhoneNumber
				strField = Encoding.UTF8.GetBytes (phoneNumber);
				Array.Copy (strField, 0, _packet, idx, Math.Min (strField.Length, GV_Packet.LenPhoneNumber));
				idx += GV_Packet.LenPhoneNumber;

				// UDID (32 or 64바이트)
				strField = Encoding.UTF8.GetBytes (UDID);
				Array.Copy (strField, 0, _packet, idx, Math.Min (strField.Length, GV_Packet.LenUDID));
				idx += GV_Packet.LenUDID;

				// 폰 모델명
				strField = Encoding.UTF8.GetBytes (phoneModel);
				Array.Copy (strField, 0, _packet, idx, Math.Min (strField.Length, GV_Packet.LenPhoneModel));
				idx += GV_Packet.LenPhoneModel;
				
				// gameID
				BitConverter
					.GetBytes (gameID)
					.CopyTo (_packet, idx);
				
				idx += sizeof (int);
				
				// 아이템명
				strField = Encoding.UTF8.GetBytes (itemName);
				Array.Copy (strField, 0, _packet, idx, Math.Min (strField.Length, LenItemName));
				idx += LenItemName;
				
				// 구매금액
				BitConverter
					.GetBytes (itemPrice)
						.CopyTo (_packet, idx);
				
				idx += sizeof (int);

				// 아이템코드
				strField = Encoding.UTF8.GetBytes (itemPaycode);
				Array.Copy (strField, 0, _packet, idx, Math.Min (strField.Length, LenItemPaycode));
				idx += LenItemPaycode;

				// SaleCode
				_packet[idx] = saleCode;
                // saleCode lands at offset 276 here, not at 226 as in CSBuyItemAndroidRequest,
                // because the fields before it differ.
                ++idx;


				// AppID
				strField = Encoding.UTF8.GetBytes (appID);
				Array.Copy (strField, 0, _packet, idx, Math.Min (strField.Length, LenAppID));
				idx += LenAppID;

				// App 버전
				strField = Encoding.UTF8.GetBytes (appVer);
				Array.Copy (strField, 0, _packet, idx, Math.Min (strField.Length, LenAppVer));
				idx += LenAppVer;

				// 게임 스테이지
				strField = Encoding.UTF8.GetBytes (lvStage);
				Array.Copy (strField, 0, _packet, idx, Math.Min (strField.Length, LenLvStage));
				idx += LenLvStage;

				// 현재 슬롯값 (Fisrt는 1. 0이면 없다고 가정함)
				BitConverter
					.GetBytes (curSlot)
						.CopyTo (_packet, idx);
				
				idx += sizeof (int);

				// CompanyCode(for Multistore)
				_packet[idx] = companyCode;
				// companyCode is written at offset 331, the last byte, and idx ends at 332.
				++idx;
			}
			
			public byte[] Packet
			{ get { return _packet;} }
		}
		////////////////////////////////////////////////////////////////////////////
	}
}
