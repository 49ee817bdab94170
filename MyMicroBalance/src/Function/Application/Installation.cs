using System;
using System.IO;

namespace MyMicroBalance.Function.Application
{
	/// <summary>
	/// Finds the files the program ships beside its exe (icons, tip files, the updater).
	/// </summary>
	public class Installation
	{
		/// <summary>
		/// Returns the given path when it exists (relative to the current directory or absolute), else the
		/// same relative path in the program's own folder.
		/// </summary>
		public static String checkFilePath(String fileName)
		{
			if (File.Exists(fileName))
			{
				return fileName;
			}
			return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
		}
	}
}
