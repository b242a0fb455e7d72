/*
 * Draws a button whose face is a background image that changes with the mouse, with centred text
 * painted on top. Mouse handlers swap BackgroundImage among NormalImage, FocusImage and DownImage
 * and repaint. OnPaint compares the current image with DownImage to choose white or black text,
 * and adds a dotted rectangle while the button has focus. The button disposes the images it holds.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DisplayConf
{
	//------------------------------------------------------------------------------
	// ＣｕｓｔｏｍＤｒａｗＢｕｔｔｏｎ

	/// <summary>
	/// カスタマイズされたButton
	/// </summary>
	internal class CustomDrawButton : Button
	{
		//----------------------------------------------------------------------
		// マウス状態定義

		private enum MouseState
		{
			Leave = 0, Enter = 1, Down = 2
		}

		//----------------------------------------------------------------------
		// ＣｕｓｔｏｍＤｒａｗＢｕｔｔｏｎ ＰＵＢＬＩＣ

		public System.Drawing.Image NormalImage { get; set; }
		public System.Drawing.Image FocusImage { get; set; }
		public System.Drawing.Image DownImage { get; set; }

		/// <summary>
		/// ＣｕｓｔｏｍＤｒａｗＢｕｔｔｏｎ
		/// </summary>
		public CustomDrawButton()
		{
			// Without Opaque the background painting step still runs, so the background image
			// shows beneath the text drawn in OnPaint.
			SetStyle(ControlStyles.Opaque, false);

			// Sets only the base colour; the new BackColor property below shadows it with a
			// fallback.
			base.BackColor = Color.Transparent;

			stringFormat.Alignment = StringAlignment.Center;
			stringFormat.LineAlignment = StringAlignment.Center;

			blackPen.DashStyle = DashStyle.Dot;

			this.ForeColor = Color.Black;
			NormalImage = null;
			FocusImage = null;
			DownImage = null;
		}

		/// <summary>
		/// Dispose時にGDIルーチンの解放
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Each resource is disposed only when disposing is true, then nulled so a repeated
			// call skips it. Since the images are disposed here, an Image must not be shared with
			// another control.
			if (disposing && stringFormat != null)
			{
				stringFormat.Dispose();
				stringFormat = null;
			}

			if (disposing && blackPen != null)
			{
				blackPen.Dispose();
				blackPen = null;
			}
			if (disposing && NormalImage != null)
			{
				NormalImage.Dispose();
				NormalImage = null;
			}
			if (disposing && FocusImage != null)
			{
				FocusImage.Dispose();
				FocusImage = null;
			}
			if (disposing && DownImage != null)
			{
				DownImage.Dispose();
				DownImage = null;
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// 再描画時にルーチンがよばれます
		/// 親クラスのOnPaintは、イベントを発行するだけなので呼び出し不要
		/// </summary>
		/// <param name="pevent"></param>
		protected override void OnPaint(PaintEventArgs pevent)
		{
			pevent.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

			// 白杖カーソル用の点線描画
			Rectangle rc = new Rectangle(0, 0, this.ClientRectangle.Width - 1, this.ClientRectangle.Height - 1);
			// DrawRectangle covers width plus one pixels, hence the minus one. For a 100x30
			// client, rc is 0,0,99,29 and the focus box spans pixels 1 to 98 across and 1 to 28
			// down.
			if (this.Focused)
			{
				Rectangle rcFoucs = rc;
				rcFoucs.Inflate(-1, -1);
				pevent.Graphics.DrawRectangle(blackPen, rcFoucs);
			}

			// Compares references; while both images are still null the test holds and the text is
			// drawn white.
			if ((object)(this.BackgroundImage) == (object)(DownImage))
			{
				this.ForeColor = Color.White;
			}
			else
			{
				this.ForeColor = Color.Black;
			}

			using (Brush brush = new SolidBrush(this.ForeColor))
			using (Brush brushGray = new SolidBrush(SystemColors.GrayText))
				pevent.Graphics.DrawString(this.Text, this.Font, (this.Enabled) ? brush : brushGray, ClientRectangle, stringFormat);
		}

		/*
		 * 親クラスで宣言のイベントなので、オーバーライドして処理する
		 * 宣言の記述（protected virtual void OnEnter(EventArgs e)）から、
		 * baseのメソッドに、引数eは、そのまま。
		 */

		protected override void OnEnter(EventArgs e)
		{
			base.OnEnter(e);
			Invalidate();
		}

		protected override void OnLeave(EventArgs e)
		{
			base.OnLeave(e);
			Invalidate();
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter(e);
			BackgroundImage = FocusImage;
			Invalidate();
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			BackgroundImage = NormalImage;
			Invalidate();
		}

		protected override void OnMouseDown(MouseEventArgs mevent)
		{
			base.OnMouseDown(mevent);
			BackgroundImage = DownImage;
			Invalidate();
		}

		protected override void OnMouseUp(MouseEventArgs mevent)
		{
			base.OnMouseUp(mevent);
			// The image is not reset on release, so DownImage and white text remain until the
			// pointer leaves.
			Invalidate();
		}

		//----------------------------------------------------------------------
		// ＣｕｓｔｏｍＤｒａｗＢｕｔｔｏｎ ＰＲＯＰＥＲＴＹ
		public new Color BackColor
		{
			get
			{
				// Falls back from an explicitly set colour to the parent's BackColor, then to the
				// default; Empty marks the unset state.
				if (_BackColor != Color.Empty) return _BackColor;
				if (this.Parent != null) return this.Parent.BackColor;
				return DefaultBackColor;
			}
			set
			{
				_BackColor = value;
				Invalidate();
			}
		}
		private Color _BackColor = Color.Empty;
		public override void ResetBackColor()
		{
			BackColor = Color.Empty;
		}
		/// <summary>
		/// The designer serializes BackColor only after it has been set explicitly.
		/// </summary>
		private bool ShouldSerializeBackColor()
		{
			return (_BackColor != Color.Empty);
		}

		//----------------------------------------------------------------------
		// ＣｕｓｔｏｍＤｒａｗＢｕｔｔｏｎ ＤＩＡＬＯＧ
		private StringFormat stringFormat = new StringFormat();
		private Pen blackPen = new Pen(Color.Black);
	}
}
