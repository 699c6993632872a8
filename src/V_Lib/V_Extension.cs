/*
 * Extension helpers that convert objects to and from XML strings, split a simple XML reply into
 * the text of its top-level elements, encrypt and decrypt text with Rijndael, and check e-mail
 * address syntax. The XML helpers and the ciphers first call SetEnvironmentVariables, which
 * adjusts the serializer on iOS players. Encrypted text travels as Base64, so Decrypt accepts
 * exactly what Encrypt returns when both use the same key. Failures are handled differently:
 * XmlDeserialize and IsValidEmail catch them and return null or false, while ReadXmlString,
 * Encrypt and Decrypt let exceptions reach the caller.
 */
using System.Xml.Serialization;
using System.IO;
using UnityEngine;
using System.Text;
using System.Security.Cryptography;
using System;
using System.Xml;
using System.Globalization;
using System.Text.RegularExpressions;

namespace V_Lib
{
    public static class V_Extension
    {
        #region Xml
        /// <summary>
        /// Cria um XML em uma string, a partir de qualquer tipo.
        /// </summary>
        /// <typeparam name="T">Tipo generico, podendo ser uma classe, lista, etc..</typeparam>
        /// <param name="obj">Objeto que será serializado.</param>
        /// <returns>String contimda em um XML.</returns>
        public static string XmlSerialize<T>(this T obj) where T : class, new()
        {
            // A null object returns the literal text "null object", not XML and not null.
            if (obj == null)
                return "null object";

            // Runs before the XmlSerializer is built so that the iOS setting is already in place.
            SetEnvironmentVariables();

            XmlSerializer serializer = new XmlSerializer(typeof(T));
            StringWriter stringWriter = new StringWriter();
            serializer.Serialize(stringWriter, obj);
            // Closing a StringWriter keeps its buffer, so ToString still returns the full XML.
            stringWriter.Close();

            return stringWriter.ToString();
        }

        /// <summary>
        /// Pega uma string contendo um XML e transforma no objeto que o mesmo representava.
        /// </summary>
        /// <typeparam name="T">Qual o tipo do objeto que está contido no XML.</typeparam>
        /// <param name="xml">XML Contendo o objeto.</param>
        public static T XmlDeserialize<T>(this string xml) where T : class, new()
        {
            // A null string returns null without touching the serializer.
            if (xml == null)
                return null;

            SetEnvironmentVariables();

            XmlSerializer serializer = new XmlSerializer(typeof(T));

            StringReader stringReader = new StringReader(xml);

            // Malformed XML or a root element that does not match T is logged and turned into
            // null, so every caller must check the result for null.
            try
            {
                T obj = (T)serializer.Deserialize(stringReader);

                stringReader.Close();

                return obj;
            }
            catch (Exception e)
            {
                Debug.Log(e);
                return null;
            }
        }

        /// <summary>
        /// Pega uma string XML e trata os dados contidos em cada elemento.
        /// </summary>
        /// <param name="myXml">XML Serializado.</param>
        /// <returns>Array de strings contendo os valores de cada elemento.</returns>
        public static string[] ReadXmlString(this string myXml)
        {
            // Null or empty input returns null. Malformed XML throws from LoadXml and is not
            // caught here.
            if (string.IsNullOrEmpty(myXml))
                return null;

            XmlDocument doc = new XmlDocument();
            // With no resolver, external entities or DTDs named in the document are not fetched.
            doc.XmlResolver = null;
            doc.LoadXml(myXml);

            // Takes one entry per direct child of the root, in document order. For example,
            // <r><s>OK</s><d>abc</d></r> gives ["OK", "abc"], which is the shape XmlController
            // reads as status and payload.
            string[] textos = new string[doc.DocumentElement.ChildNodes.Count];

            for (int i = 0; i < textos.Length; i++)
            {
                textos[i] = doc.DocumentElement.ChildNodes[i].InnerText;
            }

            return textos;
        }
        #endregion

        #region Encryption

        /// <summary>
        /// Criptografa um valor.
        /// </summary>
        /// <param name="toEncrypt">Valor a ser criptografado.</param>
        /// <param name="key">Chave.</param>
        public static string Encrypt(this string toEncrypt, string key = null)
        {
            // The cipher is ECB with PKCS7 padding and no IV, and the output is Base64. A 5-byte
            // input is padded to one 16-byte block and gives 24 Base64 characters. A 16-byte input
            // gains a whole padding block, giving 32 bytes and 44 characters.
            SetEnvironmentVariables();

            // The key's UTF-8 bytes become the Rijndael key directly, so their count must be 16,
            // 24 or 32 or setting Key throws. A null or empty key selects the built-in default,
            // which Decrypt also uses.
            byte[] keyArray = Encoding.UTF8.GetBytes(string.IsNullOrEmpty(key) ? "YOUR_32_CHARACTER_ENCRYPTION_KEY" : key);
            byte[] toEncryptArray = Encoding.UTF8.GetBytes(toEncrypt);

            RijndaelManaged rDel = new RijndaelManaged();
            rDel.Key = keyArray;
            rDel.Mode = CipherMode.ECB;
            rDel.Padding = PaddingMode.PKCS7;

            ICryptoTransform cTransform = rDel.CreateEncryptor();
            byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

            return Convert.ToBase64String(resultArray, 0, resultArray.Length);
        }

        /// <summary>
        /// Descriptografa um valor.
        /// </summary>
        /// <param name="toDecrypt">Valor a ser descriptografado</param>
        /// <param name="key">Chave.</param>
        public static string Decrypt(this string toDecrypt, string key = null)
        {
            SetEnvironmentVariables();

            byte[] keyArray = Encoding.UTF8.GetBytes(string.IsNullOrEmpty(key) ? "YOUR_32_CHARACTER_ENCRYPTION_KEY" : key);
            // Invalid Base64 throws FormatException, and a wrong key or bad padding throws
            // CryptographicException from TransformFinalBlock. Neither is caught here.
            byte[] toDecryptArray = Convert.FromBase64String(toDecrypt);

            RijndaelManaged rDel = new RijndaelManaged();
            rDel.Key = keyArray;
            rDel.Mode = CipherMode.ECB;
            rDel.Padding = PaddingMode.PKCS7;

            ICryptoTransform cTransform = rDel.CreateDecryptor();
            byte[] resultArray = cTransform.TransformFinalBlock(toDecryptArray, 0, toDecryptArray.Length);

            return Encoding.UTF8.GetString(resultArray);
        }

        #endregion

        #region Email
        public static bool IsValidEmail(this string strIn)
        {
            bool invalid = false;
            if (string.IsNullOrEmpty(strIn))
                return false;

            try
            {
                // The first '@' and everything after it are matched, and DomainMapper rewrites
                // that domain part to its ASCII (IDN) form. An invalid domain makes GetAscii
                // throw, which is reported as false.
                strIn = Regex.Replace(strIn, @"(@)(.+)$", DomainMapper, RegexOptions.None);
            }
            catch
            {
                return false;
            }

            if (invalid)
                return false;

            try
            {
                return Regex.IsMatch(strIn,
                      @"^(?(\x22)(\x22.+?(?<!\x5C)\x22@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))" +
                      @"(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$",
                      RegexOptions.IgnoreCase);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Group 1 is the '@' and group 2 is the domain, so the result keeps the '@' in front of
        /// the converted domain.
        /// </summary>
        private static string DomainMapper(Match match)
        {
            SetEnvironmentVariables();

            IdnMapping idn = new IdnMapping();

            string domainName = match.Groups[2].Value;
            domainName = idn.GetAscii(domainName);

            return match.Groups[1].Value + domainName;
        }
        #endregion

        /// <summary>
        /// On an iOS player this sets MONO_REFLECTION_SERIALIZER, which Mono reads to make
        /// XmlSerializer work through reflection. On other platforms the call does nothing.
        /// </summary>
        static void SetEnvironmentVariables()
        {
            if(Application.platform == RuntimePlatform.IPhonePlayer)
            {
                Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
            }
        }
    }
}
