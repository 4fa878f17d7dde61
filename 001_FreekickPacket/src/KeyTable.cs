using System.Security.Cryptography;
using System.Text;
using JalraZo.Security;

/// <summary>
/// AES keys and IVs of the encrypted framing, picked by number (GameSocket takes 0..998). Both
/// ends must hold the same table, so it is built from fixed text, not random: key i is the 16
/// bytes of MD5("FreekickKeyTable" + i) as 32 hex digits.
/// </summary>
public class KeyTable : IKeyTable
{
	public static readonly int Count = 1000;

	public static readonly KeyTable Strings = new KeyTable();

	private string[] _keys = new string[Count];

	private KeyTable()
	{
		MD5 md5 = MD5.Create();
		for( int i = 0; i < Count; ++i )
		{
			byte[] hash = md5.ComputeHash( Encoding.ASCII.GetBytes( "FreekickKeyTable" + i ) );
			_keys[i] = System.BitConverter.ToString( hash ).Replace( "-", "" );
		}
	}

	public string this[ushort param]
	{
		get { return _keys[param]; }
	}
}
