// Stand-in for Unity's WWWForm (UnityEngine): fields sent as an urlencoded POST body.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity's WWWForm, this stub has no binary fields or multipart bodies.
	/// </summary>
	public class WWWForm
	{
		readonly StringBuilder body = new StringBuilder();

		public void AddField(string fieldName, string value)
		{
			if (body.Length > 0) body.Append('&');
			body.Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value ?? ""));
		}

		internal byte[] data { get { return Encoding.UTF8.GetBytes(body.ToString()); } }

		internal Dictionary<string, string> headers
		{
			get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
		}
	}
}
