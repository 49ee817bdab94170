using System;
using System.Text;
using System.Security.Cryptography;

namespace MyMicroBalance.Function.Utility
{
	public class MD5
	{
		public MD5 ()
		{
		}
		
		/// <summary>
		/// Returns 32 lowercase hex digits, two per hash byte.
		/// </summary>
		static public string getMD5(string input)
		{
			//creates object of MD5CryptoServiceProvider
			System.Security.Cryptography.MD5 md5 = new MD5CryptoServiceProvider();
			//computes the string into a byte array
			byte[] inputBytes = Encoding.Default.GetBytes(input);
			
			//calculates the Md5 hash
			byte[] hash = md5.ComputeHash(inputBytes);
			//creates final StringBuilder
			StringBuilder outputBuilder = new StringBuilder();
			
			foreach(byte outputBuild in hash)
			{
				//converts the bytes to hex values and writes them out to the stringbuilder
				outputBuilder.Append(outputBuild.ToString("x2").ToLower());
			}
			
			//returns string
			return outputBuilder.ToString();
		}
	}
}
