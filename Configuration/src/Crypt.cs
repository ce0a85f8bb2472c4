/*
 * Hashes a string plus salt with SHA-1 and returns the digest as lowercase hex. SoftwareLicence
 * uses it to sign and check licence text.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace Configuration
{
  public class Crypt
  {
    public static string Hash(string ToHash, string salt)
    {
      System.Text.Encoder nonEscapedEncoder = Encoding.ASCII.GetEncoder();
      ToHash += salt;
      // Characters outside ASCII become '?', so the output is one byte per character. For example,
      // "abc" with salt "x" gives four bytes.
      Byte[] hashBytes = new byte[ToHash.Length];
      nonEscapedEncoder.GetBytes(ToHash.ToCharArray(), 0, ToHash.Length, hashBytes, 0, true);

      SHA1 sha1 = new SHA1CryptoServiceProvider();
      Byte[] hash = sha1.ComputeHash(hashBytes);
      // The 20-byte digest becomes 40 hex characters once the dashes are removed and the text is
      // lowercased.
      return BitConverter.ToString(hash).Replace("-", "").ToLower();
    }
  }
}
