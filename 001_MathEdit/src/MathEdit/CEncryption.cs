using System;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.IO;

namespace MathEdit
{
  /// <summary>
  /// Summary description for CEncryption.
  /// </summary>
  public class CEncryption
  {
    /// <summary>
    /// Service provider that does encryption.
    /// </summary>
    private SymmetricAlgorithm mobjCryptoService;
    /// <summary>
    /// Preset key.
    /// </summary>
    private string k="";

    /// <summary>
    /// Constructor creates a new encryption service provider.
    /// </summary>
    public CEncryption()
    {
      // DES accepts only a 64-bit key, so GetLegalKey always yields 8 ASCII characters here.
      mobjCryptoService = new DESCryptoServiceProvider();
      k=Decrypting("0D-22-63-70-F3-89-F3-B5-F9-34-4B-22-32-B5-54-1D","0");
    }

    /// <summary>
    /// Adjusts the key to a legal size for the algorithm.
    /// </summary>
    /// <param name="Key"></param>
    /// <returns></returns>
    private byte[] GetLegalKey(string Key)
    {
      try 
      {
        if (mobjCryptoService.LegalKeySizes.Length > 0) 
        {
          int minSize = mobjCryptoService.LegalKeySizes[0].MinSize;
          int maxSize = mobjCryptoService.LegalKeySizes[0].MaxSize;

          // Short keys are padded with "1", "2", "3" and so on. For example, "0" becomes
          // "01234567", which is 8 characters or 64 bits.
          int i=1;
          // increment the key up to the minimum size
          while (((Key.Length*8) < minSize)) 
          {
            Key += i.ToString();
            i++;
          }
          // decrement the key down to the maximum size
          while ((Key.Length*8) > maxSize) 
          {
            // Longer keys keep only their first characters, so any two keys that share them
            // encrypt alike.
            Key = Key.Substring(0,Key.Length-1);
          }
        }
        string t = Key;
        // ASCII turns every non-ASCII character into '?', so such keys can collide.
        return Encoding.ASCII.GetBytes(t);
      }
      catch 
      {
        try 
        {
          // If building the key throws, the fixed fallback key is used instead.
          return GetLegalKey("ABCDEFGH");
        }
        catch 
        {
          byte[] tempByte=new byte[1];
          return tempByte;
        }
      }
    }
    /// <summary>
    /// Encrypting using preset key.
    /// </summary>
    /// <param name="Source"></param>
    /// <returns></returns>
    public string Encrypting(string Source)
    {
      return Encrypting(Source,k);
    }
    /// <summary>
    /// Encrypting a string using given key.
    /// 
    /// </summary>
    /// <param name="Source">String to be encrypted.</param>
    /// <param name="Key"></param>
    /// <returns>Return hyphen-separated hex string.</returns>
    public string Encrypting(string Source,string Key)
    {
      string ret="";
      
      // Leading and trailing whitespace is dropped. Spaces become '@', and Decrypting turns every
      // '@' back into a space, so a literal '@' returns as a space.
      Source=Source.Trim();
      Source=Source.Replace(" ","@");

      try 
      {
        byte[] bytIn = System.Text.Encoding.Default.GetBytes(Source);

        // create a MemoryStream so that the process can be done without I/O files
        MemoryStream ms = new MemoryStream();
        byte[] bytKey = GetLegalKey(Key);
        mobjCryptoService.Key = bytKey;
        // The IV reuses the key bytes, and Decrypting must do the same to round-trip.
        mobjCryptoService.IV = bytKey;
        ICryptoTransform encrypt = mobjCryptoService.CreateEncryptor();
        // create Crypto Stream that transforms a stream using the encryption
        CryptoStream cs = new CryptoStream(ms, encrypt, CryptoStreamMode.Write);
        // write out encrypted content into MemoryStream
        cs.Write(bytIn, 0, bytIn.Length);
        // This writes the padded last block. Without it the output misses that block and cannot be
        // decrypted.
        cs.FlushFinalBlock();

        // get the output
        byte[] bytOut = ms.ToArray();
        // This gives uppercase hex pairs joined by '-', for example "0D-22", the format Decrypting
        // splits on.
        ret=System.BitConverter.ToString(bytOut,0,bytOut.Length);
      }

      catch 
      {
        // Any failure yields an empty string instead of an exception.
        ret ="";
      }

      return ret;
    }

    /// <summary>
    /// Decrypting using preset key.
    /// </summary>
    /// <param name="Source"></param>
    /// <returns></returns>
    public string Decrypting(string Source)
    {
      return Decrypting(Source,k);
    }
    /// <summary>
    /// Decrypts a string using the given key.
    /// </summary>
    /// <param name="Source">String to be decrypted.</param>
    /// <param name="Key">key.</param>
    /// <returns>Decrypted string.</returns>
    public string Decrypting(string Source,string Key)
    {
    
      string ret="";
      try 
      {
        // Beyond 10000 pieces the last one keeps the remainder, fails to parse, and yields an
        // empty string.
        string[] tempChar=Source.Split(new char[]{'-'},10000);
        byte[] bytIn=new byte[tempChar.Length];
        for (int i=0;i<tempChar.Length;i++)
        {
          bytIn[i]=byte.Parse(tempChar[i],System.Globalization.NumberStyles.HexNumber);
        }
          
          // create a MemoryStream with the input
        MemoryStream ms = new MemoryStream(bytIn,0,bytIn.Length);

        byte[] bytKey = GetLegalKey(Key);
        mobjCryptoService.Key = bytKey;
        mobjCryptoService.IV = bytKey;
        ICryptoTransform decrypt = mobjCryptoService.CreateDecryptor();
        // create Crypto Stream that transforms a stream using the decryption
        CryptoStream cs = new CryptoStream(ms, decrypt, CryptoStreamMode.Read);
        // read out the result from the Crypto Stream
        StreamReader sr = new StreamReader( cs );
        ret= sr.ReadToEnd();

        // This reverses the space-to-'@' swap made in Encrypting.
        ret=ret.Replace("@"," ");
      }
      catch
      {
        ret="";
      }
      return ret;
    }
  }
}
