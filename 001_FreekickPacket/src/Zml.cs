/*
 * Encrypts and decrypts XML with DES, using the ASCII bytes of secretKey as both the key and the
 * IV. XmlToZml and ZmlToXml convert files on disk, LoadZml decrypts an in-memory byte array to
 * text as Setting does for its build info resource, and LoadXml reads plain XML from a file.
 */
using UnityEngine;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public static class Zml
{
    /// <summary>
    /// Its ASCII encoding must be exactly 8 bytes, the DES key and block size, or setting Key or IV
    /// throws.
    /// </summary>
    public static readonly string secretKey = "CHANGEME";

    public static void XmlToZml(string xmlFilePath, string zmlFilePath)
    {
        DESCryptoServiceProvider desCryptoServiceProvider = new DESCryptoServiceProvider();
        desCryptoServiceProvider.Key = Encoding.ASCII.GetBytes(secretKey);
        desCryptoServiceProvider.IV = Encoding.ASCII.GetBytes(secretKey);
        
        FileStream fs = File.Open(xmlFilePath, FileMode.Open);
        
        FileStream outFileStream = File.Open(zmlFilePath, FileMode.Create);

        CryptoStream cs = new CryptoStream(outFileStream, desCryptoServiceProvider.CreateEncryptor(), CryptoStreamMode.Write);
        // Reads the whole source in one call into a buffer sized to the file length.
        byte[] buffer = new byte[fs.Length];
        fs.Read(buffer, 0, buffer.Length);
        cs.Write(buffer, 0, buffer.Length);
        // Closing the CryptoStream writes the final padded block; without that step the output is
        // incomplete.
        cs.Close();
        fs.Close();
        
        outFileStream.Close();
    }

    /// <summary>
    /// Takes the same (xml, zml) parameter order as XmlToZml, but reads the zml file and writes the
    /// xml file.
    /// </summary>
    public static void ZmlToXml(string xmlFilePath, string zmlFilePath)
    {
        DESCryptoServiceProvider desCryptoServiceProvider = new DESCryptoServiceProvider();
        desCryptoServiceProvider.Key = Encoding.ASCII.GetBytes(secretKey);
        desCryptoServiceProvider.IV = Encoding.ASCII.GetBytes(secretKey);
        
        FileStream fs = File.Open(zmlFilePath, FileMode.Open);
        
        FileStream outFileStream = File.Open(xmlFilePath, FileMode.Create);

        CryptoStream cs = new CryptoStream(fs, desCryptoServiceProvider.CreateDecryptor(), CryptoStreamMode.Read);
        StreamReader sr = new StreamReader(cs);
        StreamWriter sw = new StreamWriter(outFileStream);
        // StreamReader decodes the decrypted bytes as text, and StreamWriter writes them back out
        // as UTF-8.
        sw.Write(sr.ReadToEnd());
        sw.Close();
        sr.Close();
        cs.Close();
        outFileStream.Close();
        fs.Close();
        
        
    }

    public static string LoadXml(string xmlFilePath)
    {
        FileStream fs = File.Open(xmlFilePath, FileMode.Open);

        StreamReader sr = new StreamReader(fs);

        string xml = sr.ReadToEnd();
        sr.Close();
        fs.Close();

        return xml;
    }

    public static string LoadZml(byte[] zmlDatas)
    {
        DESCryptoServiceProvider desCryptoServiceProvider = new DESCryptoServiceProvider();
        desCryptoServiceProvider.Key = Encoding.ASCII.GetBytes(secretKey);
        desCryptoServiceProvider.IV = Encoding.ASCII.GetBytes(secretKey);
        
        MemoryStream inStream = new MemoryStream(zmlDatas);
        
        CryptoStream cs = new CryptoStream(inStream, desCryptoServiceProvider.CreateDecryptor(), CryptoStreamMode.Read);
        StreamReader sr = new StreamReader(cs);

        // Reading to the end decrypts the whole array and removes the padding.
        string xml = sr.ReadToEnd();
        sr.Close();
        cs.Close();
        inStream.Close();

        return xml;
    }
}
