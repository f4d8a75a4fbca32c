/*
 * Wraps a touch number input as a list view row. The constructor fixes the row height at 60 and
 * adds a TouchNumberInput whose caption is the given text, and layout then stretches that input
 * over the row's client area. Enabled state, vibrator and skin set on the row are pushed down to
 * the input, so callers configure the row and not the child.
 */
using System.Windows.Forms;
using System.Drawing;

using Renderer.Controls; 
using Renderer.Utils;
using Renderer.Images;


namespace Renderer.Controls {
    public class ListViewNumberInput : ListViewItem {
        public TouchNumberInput NumberInput;
        private TouchNumberInputSkin skin;

        public ListViewNumberInput(string Text) {
            Bounds = new Rectangle(0, 0, 0, 60);
            NumberInput = new TouchNumberInput() { Margin = new Margin(0), CaptionText = Text, LineAligment = Renderer.OGL1Engine.Alignment.Center };
            this.Controls.Add(NumberInput);
        }

        public ListViewNumberInput() : this("") { }

        protected override void OnLayout() {
            base.OnLayout();
            NumberInput.Bounds = ClientBounds;
        }

        protected override void OnEnabledChanged() {
            base.OnEnabledChanged();
            NumberInput.Enabled = Enabled;
        }

        public override WindowsMobile.Led.Vibration Vibrator {
            get {
                return base.Vibrator;
            }
            set {
                NumberInput.Vibrator = value;
                base.Vibrator = value;
            }
        }

        public TouchNumberInputSkin Skin {
            get {
                return skin;
            }
            set {
                if (skin != value) {
                    skin = value;
                    ApplySkin();
                }
            }
        }

        protected override void ApplySkin() {
            base.ApplySkin();
            // Reached from the Skin setter after a new skin is stored, so the skin recomputes the
            // row's bounds whenever it changes.
            Bounds = Skin.RefreshBounds(Bounds, true);
        }

        /// <summary>
        /// Stores the name and container, then resolves the named skin from the container. The cast
        /// means a skin of another type throws. The same container and name are then handed to the
        /// child input.
        /// </summary>
        public void SetSkinInfo(UniversalSkinContainer Container, string SkinName) {
            skinName = SkinName;
            SkinContainer = Container;
            Skin = (TouchNumberInputSkin)SkinContainer.Skin(skinName);

            NumberInput.SetSkinInfo(SkinContainer, skinName);
        }
    }
}
