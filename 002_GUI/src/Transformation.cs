/*
 * Describes transforms as plain value objects. An abstract base exposes an Id, and each concrete
 * rotate, scale, stretch, translate or transparency class returns a fixed Id so consumers can
 * switch on it rather than test types. The classes only hold parameters and apply nothing
 * themselves.
 */
namespace Renderer
{
	using Renderer.Enums;

	public abstract class Transformation
	{
		public abstract TransformationId Id { get; }
	}

	public class RotateTransform : Transformation
	{
		public static readonly float Degree90 = 90.0f;
		public static readonly float Degree180 = 180.0f;
		public static readonly float Degree270 = 270.0f;
		public static readonly float Degree0 = 0.0f;

		public float Angle { get; set; }

		public RotateAxis Axis { get; set; }

		public override TransformationId Id { get { return TransformationId.Rotate; } }
	}

	public class ScaleTransform : Transformation, Controls.Interfaces.IScaleTransform
	{
		public float X { get; set; }

		public float Y { get; set; }

		public float Z { get; set; }

		/// <summary>
		/// Defaults every axis to factor 1, so an unconfigured scale leaves size unchanged.
		/// </summary>
		public ScaleTransform()
		{
			X = Y = Z = 1.0f;
		}

		public ScaleTransform(float scaleX, float scaleY, float scaleZ)
		{
			X = scaleX;
			Y = scaleY;
			Z = scaleZ;
		}

		public override TransformationId Id { get { return TransformationId.Scale; } }
	}

	public class StretchTransform : Transformation, Controls.Interfaces.IScaleTransform
	{
		public float X { get; set; }

		public float Y { get; set; }

		public float Z { get; set; }

		public StretchTransform()
		{
			X = Y = Z = 1.0f;
		}

		public StretchTransform(float scaleX, float scaleY, float scaleZ)
		{
			X = scaleX;
			Y = scaleY;
			Z = scaleZ;
		}

		/// <summary>
		/// Reports Zoom rather than Scale, which is the only thing that tells it apart from
		/// ScaleTransform, whose fields are identical.
		/// </summary>
		public override TransformationId Id { get { return TransformationId.Zoom; } }
	}


	public class TranslateTransform : Transformation
	{
		public float OffsetX { get; set; }

		public float OffsetY { get; set; }

		public float OffsetZ { get; set; }

		public override TransformationId Id { get { return TransformationId.Translate; } }
	}

	public class TransparentTransform : Transformation
	{
		private int alpha;

		/// <summary>
		/// Clamped on every set: 300 stores 255, -5 stores 0, and 128 stays 128.
		/// </summary>
		public int Alpha
		{
			get { return alpha; }
			set
			{
				alpha = CheckRange(value);
			}
		}

		private int CheckRange(int value)
		{
			if (value < 0)
			{
				return 0;
			}

			if (value > 255)
			{
				return 255;
			}

			return value;
		}

		public override TransformationId Id { get { return TransformationId.Transparent; } }
	}
}
