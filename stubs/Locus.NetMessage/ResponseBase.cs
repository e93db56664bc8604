// Stand-in for the Locus.NetMessage operation response base. The waits that need the Unity
// stand-in are in ResponseBase.Wait.cs.
using System;

namespace Locus.NetMessage
{
	/// <summary>
	/// The answer to one operation. ReturnCode stays OPRErrorCode.NotDone until the server
	/// answers, the operation times out or the connection closes (completed on the main thread).
	/// </summary>
	public abstract partial class ResponseBase
	{
		protected ResponseBase(string operation)
		{
			Operation = operation;
			ReturnCode = (sbyte)OPRErrorCode.NotDone;
		}

		/// <summary>Name of the operation this answers.</summary>
		public string Operation { get; private set; }

		/// <summary>0 on success; the server's error code (0 and above) or an OPRErrorCode (below 0).</summary>
		public sbyte ReturnCode { get; private set; }

		/// <summary>True once the answer (or a failure) is in.</summary>
		public bool IsDone { get; private set; }

		/// <summary>True when the server answered with return code 0.</summary>
		public bool IsSucceeded { get { return IsDone && ReturnCode == 0; } }

		/// <summary>Real time (NetTime) after which the operation times out.</summary>
		internal double Deadline { get; set; }

		/// <summary>Fills the results from the server's values, converted to the expected types.</summary>
		internal void Complete(sbyte returnCode, object[] results)
		{
			if (IsDone)
				return;
			try
			{
				SetResults(results ?? new object[0]);
				ReturnCode = returnCode;
			}
			catch (Exception e)
			{
				NetLog.Error("the answer to " + Operation + " does not fit " + GetType().Name, e);
				ReturnCode = (sbyte)OPRErrorCode.ServerError;
			}
			IsDone = true;
		}

		/// <summary>Completes the response with a library error code.</summary>
		internal void Fail(OPRErrorCode code)
		{
			if (IsDone)
				return;
			ReturnCode = (sbyte)code;
			IsDone = true;
		}

		/// <summary>Converts and stores the result values (missing values stay default).</summary>
		protected abstract void SetResults(object[] results);

		protected static T Take<T>(object[] results, int index)
		{
			return index < results.Length ? NetValueCodec.ConvertTo<T>(results[index]) : default(T);
		}

		public override string ToString()
		{
			return GetType().Name + "(" + Operation + ", ReturnCode " + ReturnCode + (IsDone ? "" : ", pending") + ")";
		}
	}
}
