/*
 * Exception that carries an error id and a message. The one-argument constructor takes ErrorId
 * from gl.GetError() instead of from the caller.
 */
namespace Renderer.OGL1Engine
{
	using System;

	public class OpenGlException : Exception
	{
		public uint ErrorId { get; private set; }

		public string GlMessage { get; private set; }

		public OpenGlException(uint errorId, string message) : base(message + ": " + errorId)
		{
			ErrorId = errorId;
			GlMessage = message;
		}

		public OpenGlException(string message) : base(message)
		{
			GlMessage = message;
			ErrorId = gl.GetError();
		}
	}
}
