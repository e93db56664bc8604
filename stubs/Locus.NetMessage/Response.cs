// Stand-in for the Locus.NetMessage typed responses (one to five results).
namespace Locus.NetMessage
{
	/// <summary>Answer with one result.</summary>
	public class Response<T> : ResponseBase
	{
		public Response(string operation) : base(operation)
		{
		}

		public T Result { get; private set; }

		protected override void SetResults(object[] results)
		{
			T result = Take<T>(results, 0);
			Result = result;
		}
	}

	/// <summary>Answer with two results.</summary>
	public class Response<T1, T2> : ResponseBase
	{
		public Response(string operation) : base(operation)
		{
		}

		public T1 Result1 { get; private set; }
		public T2 Result2 { get; private set; }

		protected override void SetResults(object[] results)
		{
			T1 r1 = Take<T1>(results, 0);
			T2 r2 = Take<T2>(results, 1);
			Result1 = r1;
			Result2 = r2;
		}
	}

	/// <summary>Answer with three results.</summary>
	public class Response<T1, T2, T3> : ResponseBase
	{
		public Response(string operation) : base(operation)
		{
		}

		public T1 Result1 { get; private set; }
		public T2 Result2 { get; private set; }
		public T3 Result3 { get; private set; }

		protected override void SetResults(object[] results)
		{
			T1 r1 = Take<T1>(results, 0);
			T2 r2 = Take<T2>(results, 1);
			T3 r3 = Take<T3>(results, 2);
			Result1 = r1;
			Result2 = r2;
			Result3 = r3;
		}
	}

	/// <summary>Answer with four results.</summary>
	public class Response<T1, T2, T3, T4> : ResponseBase
	{
		public Response(string operation) : base(operation)
		{
		}

		public T1 Result1 { get; private set; }
		public T2 Result2 { get; private set; }
		public T3 Result3 { get; private set; }
		public T4 Result4 { get; private set; }

		protected override void SetResults(object[] results)
		{
			T1 r1 = Take<T1>(results, 0);
			T2 r2 = Take<T2>(results, 1);
			T3 r3 = Take<T3>(results, 2);
			T4 r4 = Take<T4>(results, 3);
			Result1 = r1;
			Result2 = r2;
			Result3 = r3;
			Result4 = r4;
		}
	}

	/// <summary>Answer with five results.</summary>
	public class Response<T1, T2, T3, T4, T5> : ResponseBase
	{
		public Response(string operation) : base(operation)
		{
		}

		public T1 Result1 { get; private set; }
		public T2 Result2 { get; private set; }
		public T3 Result3 { get; private set; }
		public T4 Result4 { get; private set; }
		public T5 Result5 { get; private set; }

		protected override void SetResults(object[] results)
		{
			T1 r1 = Take<T1>(results, 0);
			T2 r2 = Take<T2>(results, 1);
			T3 r3 = Take<T3>(results, 2);
			T4 r4 = Take<T4>(results, 3);
			T5 r5 = Take<T5>(results, 4);
			Result1 = r1;
			Result2 = r2;
			Result3 = r3;
			Result4 = r4;
			Result5 = r5;
		}
	}
}
