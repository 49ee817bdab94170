using System;

namespace SOLVARA.Update{

	/// <summary>
	/// Logs the updater's exceptions (the updater runs apart from MyMicroBalance and its log).
	/// </summary>
	public class ExceptionHandler{
		static ExceptionHandler instance;

		/// <summary>
		/// The one instance of the class
		/// </summary>
		public static ExceptionHandler getInstance(){
			if (instance == null){
				instance = new ExceptionHandler();
			}
			return instance;
		}

		/// <summary>
		/// Write the message to the error output
		/// </summary>
		public void logException(String message){
			Console.Error.WriteLine(message);
		}
	}
}
