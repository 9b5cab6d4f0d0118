/*
 * Static MD5 helpers. Each builds a string, hashes its UTF-8 bytes and returns the 32-character
 * lowercase hex digest. md5_crypt hashes its input unchanged, while md5_curr and md5_key_curr
 * first wrap their inputs in fixed text. Donate uses md5_crypt for the stored premium keys.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Text;

public class crypt : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    public static void md5_check()
    {
       
    }

    /// <summary>
    /// The input is placed between fixed prefix and suffix text, so the same word always gives the
    /// same digest and a stored value can be checked by recomputing it.
    /// </summary>
    public static string md5_curr(string word)
    {
        string strPass = "PelmerenIxralor" + word + "GallavikFab";
        MD5 md5Gen = new MD5CryptoServiceProvider();
        byte[] hashBytes = Encoding.UTF8.GetBytes(strPass);
        hashBytes = md5Gen.ComputeHash(hashBytes);
        StringBuilder stringMd5 = new StringBuilder();
        foreach (byte b in hashBytes)
            stringMd5.Append(b.ToString("x2").ToLower());
        return stringMd5.ToString();
    }

    /// <summary>
    /// Hashes only fixed text, so every call returns the same value; it is also saved under
    /// "ZenleRiaCrypt".
    /// </summary>
    public static string md5_save()
    {
        string strPass = "PelmerenGallavik";
        MD5 md5Gen = new MD5CryptoServiceProvider();
        byte[] hashBytes = Encoding.UTF8.GetBytes(strPass);
        hashBytes = md5Gen.ComputeHash(hashBytes);
        StringBuilder stringMd5 = new StringBuilder();
        foreach (byte b in hashBytes)
            stringMd5.Append(b.ToString("x2").ToLower());
        PlayerPrefs.SetString("ZenleRiaCrypt", stringMd5.ToString());        
        return stringMd5.ToString();
    }

    /// <summary>
    /// The three inputs sit at fixed places between literal text, so swapping us and ps, or
    /// changing tp, gives a different digest.
    /// </summary>
    public static string md5_key_curr(string us, string ps, string tp)
    {
        string strPass = "PelmerenGallavik"+us+"web-server"+ps+"Ag-"+tp;
        MD5 md5Gen = new MD5CryptoServiceProvider();
        byte[] hashBytes = Encoding.UTF8.GetBytes(strPass);
        hashBytes = md5Gen.ComputeHash(hashBytes);
        StringBuilder stringMd5 = new StringBuilder();
        foreach (byte b in hashBytes)
            stringMd5.Append(b.ToString("x2").ToLower());
        return stringMd5.ToString();
    }

    /// <summary>
    /// Hashes exactly the given text with no added text; Donate builds its own prefix and suffix
    /// before calling it.
    /// </summary>
    public static string md5_crypt(string pass)
    {       
        MD5 md5Gen = new MD5CryptoServiceProvider();
        byte[] hashBytes = Encoding.UTF8.GetBytes(pass);
        hashBytes = md5Gen.ComputeHash(hashBytes);
        StringBuilder stringMd5 = new StringBuilder();
        foreach (byte b in hashBytes)
            stringMd5.Append(b.ToString("x2").ToLower());
        return stringMd5.ToString();
    }

    // Update is called once per frame
    void Update()
    {

    }
}
