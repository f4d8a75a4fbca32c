/*
 * Draws a tree of controls with fixed-function OpenGL. Render resets the per-frame state: the
 * scale flag, the text color stack, the scissor stack and the projection. BeginRender then sets
 * the GL state, and RenderControls walks the controls recursively. For each control, RenderControl
 * saves the text color and clip, moves the matrix to the control, applies its transformations,
 * draws its visuals, and then draws its children with the offset and alpha so far before restoring
 * everything. Capture reuses the same path to draw one control at the origin and read its pixels
 * back into an image.
 */
using System;
using System.Drawing;
using System.Collections.Generic;

using Renderer.Controls;
using Renderer.Visuals;
using Renderer.Utils;
using Renderer.Controls.Interfaces;
using Renderer.Controls.Classes;
using Renderer.Enums;
using Renderer.OGL1Engine;

namespace Renderer.Core {
  public class OGLRenderer {
    /// <summary>
    /// One in 16.16 fixed point, the full intensity passed to Color4x.
    /// </summary>
    private const int one = 1 << 16;
    /// <summary>
    /// Depth of the text color and scissor stacks; every nested RenderControl pushes a text color,
    /// so nesting is bounded by this.
    /// </summary>
    private const int maxStackDepth = 16;

    public readonly Color StartTextColor = Color.White;

    private Color[] textColorStack = new Color[maxStackDepth];
    private Rectangle[] scissorStack = new Rectangle[maxStackDepth];
    private Color backgroundColor = Color.Black;
    /// <summary>
    /// True when the control scale factor width differs from 1; it selects scaled translations and
    /// scaled scissor rectangles.
    /// </summary>
    private bool scale;
    /// <summary>
    /// The clip in effect; PushScissor combines new rectangles with it and PopScissor restores the
    /// previous one.
    /// </summary>
    private Rectangle currentScissor;
    private int textColorDepth;
    private int scissorDepth;
    /// <summary>
    /// Cached so the setter can skip redundant gl.Scissor calls.
    /// </summary>
    private Rectangle scissorBox;

    public bool EnableScissor = true;

    public Device Device { get; private set; }

    public Color TextColor { get; private set; }

    public int Alpha { get; private set; }

    protected SizeF ScaleFactor { get; private set; }

    protected Capabilities capabilities { get; private set; }

    public bool Perspective { get; set; }

    public bool Invalidated { get; set; }

    public Rectangle ClientRectangle { get; private set; }

    public bool IsRendering { get; private set; }

    protected Rectangle ScreenBounds { get; private set; }

    /// <summary>
    /// The constructor applies the GL state right away through Init, so the device must be ready.
    /// </summary>
    internal OGLRenderer(Device device, Rectangle clientRectangle) {
      if (device == null)
        throw new ArgumentNullException("device");
      Perspective = true;
      ClientRectangle = clientRectangle;
      Invalidated = true;
      this.Device = device;
      this.capabilities = device.Capabilities;
      Init();
    }

    public Color BackgroundColor {
      get { return this.backgroundColor; }
      set {
        this.backgroundColor = value;
        Device.ClearColor(value);
      }
    }

    protected Rectangle ScissorBox {
      get { return scissorBox; }
      set {
        if (this.scissorBox != value) {
          scissorBox = value;
          // GL scissor coordinates start at the bottom-left: with a screen height of 480, a box
          // with Bottom 150 gets y = 330.
          int x = value.X, y = this.ScreenBounds.Height - value.Bottom;

          gl.Scissor(x, y, value.Width, value.Height);
        }
      }
    }

    private void Init() {

      var stencilBits = gl.GetIntegerValue(ParameterName.StencilBits);

      Device.ClearColor(this.BackgroundColor);

      Device.SetClearDepthf(9f);

      capabilities.DepthTest = false;
      capabilities.AlphaTest = false;
      capabilities.Normalize = false;
      Device.ClientState.ColorArray = false;

      capabilities.Blend = true;

      // Sets up 2D drawing: depth testing is off and colors blend by source alpha over the
      // destination.
      Device.SetAlphaFunction(Comparison.Always, BlendFactor.SrcAlpha);
      Device.SetBlendFunction(BlendFactor.SrcAlpha, BlendFactor.OneMinusSrcAlpha);
      Device.DepthFunction = Comparison.Never;

      Device.SetHint(HintTarget.PerspectiveCorrection, HintMode.DontCare);

      capabilities.PointSmooth = false;
      capabilities.LineSmooth = true;
      capabilities.Dither = true;

      capabilities.CullFace = false;
      Device.ShadeModel = ShadeModel.Smoth;

      // Scissor testing follows EnableScissor as it is when Init runs.
      capabilities.ScissorTest = EnableScissor;
    }

    /// <summary>
    /// IsRendering is cleared in finally even if drawing throws, while Invalidated is cleared only
    /// after a frame has been presented.
    /// </summary>
    public void Render(IEnumerable<Control> controls) {
      IsRendering = true;
      try {
        InitializeRender();
        BeginRender();

        if (controls != null) {
          // The walk starts at offset 0,0 with full alpha 255.
          RenderControls(controls, 0, 0, 255);
        }
        Device.Present();

        Invalidated = false;
      }
      finally {
        IsRendering = false;
      }
    }

    private Rectangle InitializeRender() {
      // Scaling is decided from the width factor alone.
      this.scale = (ViewArea.ControlScaleFactor.Width != 1f);
      this.ScaleFactor = ViewArea.ControlScaleFactor;

      // Resetting the depth each frame means a frame that threw partway through does not leave
      // stale stack entries behind.
      this.textColorDepth = 0;
      this.TextColor = this.StartTextColor;

      var clientRectangle = this.ClientRectangle;

      ScreenBounds = clientRectangle;
      // The scissor stack restarts with the whole client rectangle as the current clip.
      ResetScissorStack(clientRectangle);



      this.AdjustMatrix();

      return clientRectangle;
    }

    private void RenderControls(IEnumerable<Control> controls, int x, int y, int alpha) {
      foreach (Control control in controls) {
        // Controls with Alpha below 4 are treated as invisible, and their children are skipped
        // with them.
        if (control.Visible && control.Alpha >= 4)
          RenderControl(control, x, y, alpha);
      }
    }

    private void BeginRender() {

      var bounds = this.ScreenBounds;

      capabilities.Normalize = false;
      capabilities.DepthTest = false;

      capabilities.ScissorTest = EnableScissor;
      if (EnableScissor)
        ScissorBox = new Rectangle(0, 0, bounds.Width, bounds.Height);

      Device.SetMatrixMode(MatrixMode.ModelView);
      Device.LoadIdentity();


      // The color buffer is cleared only when a background color is set.
      if (!this.BackgroundColor.IsEmpty)
        gl.Clear(ColorBufferBit.Color);


      Device.SetColorMask(true, true, true, true);

      gl.Color4f(1, 1, 1, 1);

      gl.ShadeModel(ShadeModel.Smoth);
      gl.EnableClientState(ClientStateArray.Vertex);
      gl.ActiveTexture(TextureUnit.Texture0);
      gl.ClientActiveTexture(TextureUnit.Texture0);
      gl.EnableClientState(ClientStateArray.TextureCoord);

      gl.Enable(Capability.Texture2D);
    }

    private void AdjustMatrix() {
      var bounds = this.ClientRectangle;

      Device.SetMatrixMode(MatrixMode.Projection);
      Device.LoadIdentity();

      if (Perspective) {
        // The near plane spans width/20 each way at z = 1, so at z = 10 it spans width/2; the
        // translate to z = -10 then maps pixels one-to-one (800 wide: ±40 at the near plane, ±400
        // at depth 10). The flipped top and bottom make y grow downward, and the z scale flattens
        // depth.
        gl.Frustumf(-bounds.Width / 20f, bounds.Width / 20f, bounds.Height / 20f, -bounds.Height / 20f, 1f, 100f);
        gl.Translatef((-(float)bounds.Width) / 2, (-(float)bounds.Height) / 2.0f, -10f);
        gl.Scalef(1, 1, 0.007f);
      }
      else {
        // Orthographic view with its origin at the top-left and y growing downward.
        Device.Orthof(0, bounds.Width, bounds.Height, 0, -100, 100);
      }
    }

    private void RenderControl(Control control, int x, int y, int alpha) {

      // Saves the inherited text color, which is restored once this subtree is done.
      this.textColorStack[textColorDepth++] = this.TextColor;

      if (control.Alpha < 255) {
        // Alphas multiply on a 0..255 scale using >>8: a control at 128 under a parent at 255 gets
        // (128 * 255) >> 8 = 127.
        alpha = (control.Alpha * alpha) >> 8;
      }

      if (!control.TextColor.IsEmpty) {

        // The control's own text color has its alpha scaled by the effective alpha.
        TextColor = control.TextColor.AlphaColor(control.TextColor.A * alpha >> 8);
      }
      else if (alpha < 255 || control.Alpha < 255) {
        // Otherwise the inherited color fades whenever an alpha below 255 applies.
        TextColor = TextColor.AlphaColor(TextColor.A * alpha >> 8);
      }

      var controlBounds = control.Bounds;

      gl.PushMatrix();

      if (control.Invalidated)
        control.PreLoad();

      if (this.EnableScissor) {
        // The scissor uses ActualBounds moved by the parent offset, in screen pixels, and
        // PushScissor combines it with the parent's clip.
        var bounds = control.ActualBounds;
        bounds.Offset(x, y);
        if (this.scale) {
          bounds = Control.Scale(bounds);
        }

        PushScissor(bounds);
      }

      // IgnoreClipping turns off the GL scissor test for this control; it is turned back on at the
      // end when EnableScissor holds.
      if (control.Flags.HasFlag(ControlFlags.IgnoreClipping))
        gl.Disable(Capability.ScissorTest);

      // The pushed matrix keeps this translation nested inside the parent's.
      if (scale) {
        gl.Translatef(control.X * ScaleFactor.Width, control.Y * ScaleFactor.Height, 0);
      }
      else {
        gl.Translatef(control.X, control.Y, 0);
      }

      // Animation and static transformations feed one TransformData, and its translate offsets are
      // added to x and y so child scissor rectangles follow the moved control.
      if (control.IsAnimated || control.HasTransformations) {
        TransformData data = new TransformData {
          Alpha = alpha
        };
        if (control.IsAnimated) {
          this.ApplyTransformations(((IControlAnimation)control).AnimationTransformations, control.Bounds.Size, ref data);
        }
        if (control.HasTransformations) {
          this.ApplyTransformations(control.Transformations, control.Bounds.Size, ref data);
        }
        x += data.X;
        y += data.Y;
        alpha = data.Alpha;
      }

      // Publishes the effective alpha on the renderer, which is passed to visual.Render.
      Alpha = alpha;

      if (control.Visuals != null) {
        foreach (Visual visual in control.Visuals) {
          if (visual.Visible) {
            RenderVisual(visual, alpha);
          }
        }
      }

      if (control.SubControls != null) {
        // IgnoreChildClipping turns EnableScissor off for the whole subtree, and it is restored
        // after the children.
        var oldScissorStatus = this.EnableScissor;
        bool isClippingChildren = !control.Flags.HasFlag(ControlFlags.IgnoreChildClipping);

        if (!isClippingChildren)
          EnableScissor = false;

        if (oldScissorStatus) {

          // A non-empty Clipping also clips children to ClientBounds at the control's absolute
          // position.
          if (!control.Clipping.IsEmpty) {
            var bounds = control.ClientBounds;
            bounds.Offset(x + control.X, y + control.Y);
            if (this.scale) {
              bounds = Control.Scale(bounds);
            }
            PushScissor(bounds);
            // Scissor rectangles need absolute offsets, while drawing positions come from the GL
            // matrix.
            RenderControls(control.SubControls, x + control.X, y + control.Y, alpha);
            this.PopScissor();
          }
          else {
            RenderControls(control.SubControls, x + control.X, y + control.Y, alpha);
          }
        }
        else {
          RenderControls(control.SubControls, x + control.X, y + control.Y, alpha);
        }

        EnableScissor = oldScissorStatus;
      }

      // EnableScissor has been restored by this point, so this pop matches the push made for this
      // control.
      if (this.EnableScissor)
        PopScissor();

      gl.PopMatrix();

      // Restores the parent's text color for the control's siblings.
      this.TextColor = this.textColorStack[--this.textColorDepth];

      if (this.EnableScissor)
        gl.Enable(Capability.ScissorTest);
    }

    /// <summary>
    /// Adds up the offsets of TranslateTransform entries only and truncates the sum to whole
    /// pixels.
    /// </summary>
    private Point GetTransformationPoint(IList<Transformation> transformations) {
      float x = 0, y = 0;
      foreach (var t in transformations) {
        var tr = t as TranslateTransform;
        if (tr != null) {
          x += tr.OffsetX;
          y += tr.OffsetY;
          continue;
        }
      }

      return new Point((int)x, (int)y);
    }

    /// <summary>
    /// Holds the running alpha and the float offset; X and Y truncate toward zero.
    /// </summary>
    private struct TransformData {
      public int Alpha;
      public float X0;
      public float Y0;


      public int X { get { return (int)X0; } }

      public int Y { get { return (int)Y0; } }
    }

    /// <summary>
    /// Transformations apply in list order to the current matrix, so order matters; unrecognised
    /// ids are ignored and a null list changes nothing.
    /// </summary>
    private void ApplyTransformations(IEnumerable<Transformation> transformations, Size size, ref TransformData data) {
      if (transformations != null)
        foreach (var t in transformations) {
          switch (t.Id) {
            case TransformationId.Rotate:
              this.ApplyRotateTransform(size, (RotateTransform)t);
              break;
            case TransformationId.Transparent:
              // Scales on 0..255: 128 over a running 200 gives 128 * 200 / 255 = 100.
              data.Alpha = ((TransparentTransform)t).Alpha * data.Alpha / 255;
              break;

            case TransformationId.Scale:
              this.ApplyScaleTransform(size, (ScaleTransform)t);
              break;
            case TransformationId.Translate:
              this.ApplyTranslateTransform(size, (TranslateTransform)t, ref data);
              break;
            case TransformationId.Zoom:
              this.ApplyStretchTransform(size, (StretchTransform)t);
              break;
          }
        }
    }

    /// <summary>
    /// Moves the matrix and records the offset, so the caller can shift clipping for the children.
    /// </summary>
    private void ApplyTranslateTransform(Size size, TranslateTransform transform, ref TransformData data) {
      gl.Translatef(transform.OffsetX, transform.OffsetY, transform.OffsetZ);
      data.X0 += transform.OffsetX;
      data.Y0 += transform.OffsetY;
    }

    private void ApplyScaleTransform(Size size, ScaleTransform transform) {
      // Scales about the center by moving there, scaling, and moving back; with integer division a
      // 75-wide control uses 37.
      var x = size.Width / 2;
      var y = size.Height / 2;
      gl.Translatef(x, y, 0);
      gl.Scalef(transform.X, transform.Y, transform.Z);
      gl.Translatef(-x, -y, 0);

    }

    /// <summary>
    /// Zoom scales about the top-left corner, unlike Scale, which scales about the center.
    /// </summary>
    private void ApplyStretchTransform(Size size, StretchTransform transform) {
      gl.Scalef(transform.X, transform.Y, transform.Z);
    }

    /// <summary>
    /// Rotates about the control's center, around the one axis picked by Axis.
    /// </summary>
    private void ApplyRotateTransform(Size size, RotateTransform rotateTransform) {
      var x = size.Width / 2;
      var y = size.Height / 2;
      var axis = rotateTransform.Axis;
      gl.Translatef(x, y, 0);
      gl.Rotatef(rotateTransform.Angle,
        axis == RotateAxis.XAxis ? 1 : 0,
        axis == RotateAxis.YAxis ? 1 : 0,
        axis == RotateAxis.ZAxis ? 1 : 0);
      gl.Translatef(-x, -y, 0);
    }

    /// <summary>
    /// Each visual gets its own matrix push, so its offset and transformations do not leak to its
    /// siblings.
    /// </summary>
    private void RenderVisual(Visual visual, int alpha) {
      gl.PushMatrix();
      gl.Translatef(visual.X, visual.Y, 0);

      if (visual.Transformations != null) {
        var data = new TransformData { Alpha = alpha };
        this.ApplyTransformations(visual.Transformations, visual.Bounds.Size, ref data);
        alpha = data.Alpha;
      }

      PrepareVisual();

      var col = visual.PrimitiveColor;

      // The visual's own alpha is folded in after its transformations.
      if (visual.Alpha < 255) {
        alpha = (alpha * visual.Alpha) >> 8;
      }

      if (col != Color.Empty) {
        SetColor(col, alpha);
      }
      else
        gl.Color4x(one, one, one, alpha << 8);

      visual.Render(this);
      gl.PopMatrix();
    }

    private void PrepareVisual() {
      gl.DisableClientState(ClientStateArray.Color);
    }

    /// <summary>
    /// Shifting by 8 makes 0..255 channels into 16.16 values: 255 &lt;&lt; 8 = 65280, just under
    /// one.
    /// </summary>
    private void SetColor(Color c, int alpha) {
      int r = c.R, g = c.G, b = c.B, a = (c.A * alpha) / 255;
      gl.Color4x(r << 8, g << 8, b << 8, a << 8);
    }

    /// <summary>
    /// Saves the current clip and combines the new bounds with it through Cut before applying the
    /// result.
    /// </summary>
    private void PushScissor(Rectangle bounds) {
      this.scissorStack[scissorDepth++] = this.currentScissor;
      var result = bounds.Cut(this.currentScissor);
      currentScissor = result;
      ScissorBox = result;

    }

    /// <summary>
    /// Unlike PushScissor, this replaces the clip without combining it with the current one.
    /// </summary>
    private void SetScissor(Rectangle bounds) {
      var stack = this.scissorStack;
      stack[scissorDepth++] = this.currentScissor;
      var result = bounds;
      currentScissor = result;
      ScissorBox = result;
    }

    private void PopScissor() {
      // Popping an empty stack does nothing.
      if (scissorDepth == 0)
        return;
      currentScissor = scissorStack[--scissorDepth];
    }

    private void ResetScissorStack(Rectangle bounds) {
      scissorDepth = 0;
      currentScissor = bounds;
    }

    /// <summary>
    /// Reapplies the GL state and marks the view invalid; the projection is rebuilt by AdjustMatrix
    /// on the next render.
    /// </summary>
    public void ChangeSize(Size size) {
      ClientRectangle = new Rectangle(0, 0, size.Width, size.Height);
      Init();
      Invalidated = true;
    }

    private OGLImage Capture(Control c, int x, int y) {
      var res = new OGLImage();

      var capBounds = new Rectangle(x, y, c.Width, c.Height);

      // Pixel reads start at the bottom-left, so Y is flipped as in ScissorBox.
      capBounds.Y = this.ClientRectangle.Height - capBounds.Bottom;

      try {
        res.Capture(capBounds);
      }
      catch (OpenGlException) {
        res.Dispose();
        res = null;
      }
      return res;
    }

    /// <summary>
    /// Draws the control alone at the origin with full alpha and no transformations, restoring
    /// those values in finally. The frame buffer then holds this capture instead of the screen,
    /// hence Invalidated.
    /// </summary>
    internal OGLImage Capture(Control c) {
      InitializeRender();
      BeginRender();
      var loc = c.Location;
      TextColor = ViewArea.Current.GetTextColor(c);
      var alpha = c.Alpha;
      var transformations = c.Transformations;
      c.Location = Point.Empty;
      c.Transformations = null;
      c.Alpha = 255;
      try {
        RenderControl(c, 0, 0, 255);
      }
      finally {
        c.Alpha = alpha;
        c.Transformations = transformations;
        c.Location = loc;
      }

      Invalidated = true;

      return Capture(c, 0, 0);
    }



  }
}
