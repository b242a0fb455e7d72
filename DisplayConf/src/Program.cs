/*
 * Starts one of three display dialogs, chosen by the first command-line argument, and allows only
 * one running copy per choice. Main claims a named mutex built from the product name and the
 * option. If the mutex is held, Main brings another process of the same name to the front and
 * exits with 1. Otherwise it registers a window message, runs the chosen form and releases the
 * mutex when the form closes. FormActivate briefly attaches this thread's input to the foreground
 * window's thread so the given form can take the foreground.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Threading;
using Solvimex.Display;

namespace DisplayConf
{
	//------------------------------------------------------------------------------
	//	デュアルディスプレイ設定コマンド
	//		
	//		[使用法]
	//			DispConf  [/s, /c, /o {clone, extend}]
	//		
	//			DispConf
	//				デュアルディスプレイ設定ダイアログが起動されます
	//			DispConf /c
	//				デュアルディスプレイ設定ダイアログが起動されます
	//			DispConf /s
	//				デュアルディスプレイ設定保存ダイアログが起動されます
	//			DispConf /o {clone, extend}
	//				表示切替ダイアログが起動されます
	//				引数無しで表示切り替え
	//				extend		N画面表示（Windowsの機能に従います）
	//				clone		1画面表示（Windowsの機能に従います）
	internal static class Program
	{
		#region "Win32API定数定義"
		public const int HWND_BROADCAST = 0xffff;
		/// <summary>
		/// Passed to ShowWindow to restore an existing instance's window.
		/// </summary>
		public const int SW_NORMAL = 1;
		#endregion

		/// <summary>
		/// Member names end up in the mutex name, so renaming one changes which instances block
		/// each other.
		/// </summary>
		private enum DisplayConfOption
		{
			Save,
			Conf,
			Output
		}

		#region "Win32API宣言"
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern bool PostMessage(IntPtr hHwnd, uint msg, IntPtr wparam, IntPtr lparam);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

		/// <summary>
		/// Returns the same message ID for the same string in every process, so cooperating
		/// processes can agree on it.
		/// </summary>
		[DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern uint RegisterWindowMessage(string lpString);

		[DllImport("USER32.DLL", CharSet = CharSet.Auto)]
		private static extern int ShowWindow(IntPtr hWnd, int nCmdShow);

		[DllImport("USER32.DLL", CharSet = CharSet.Auto)]
		public static extern bool SetForegroundWindow(IntPtr hWnd);


		/// <summary>
		/// Called with a zero pointer, so only the thread ID is returned.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "GetWindowThreadProcessId")]
		public static extern int GetWindowThreadProcessId(IntPtr hWnd, IntPtr ProcessId);

		//●カレントウィンドウのウィンドウハンドルを返します。 
		[DllImport("user32.dll", EntryPoint = "GetForegroundWindow")]
		public static extern IntPtr GetForegroundWindow();

		//●指定されたスレッドの入力をアタッチします。 
		[DllImport("user32.dll")]
		public static extern bool AttachThreadInput(int idAttach, int idAttachTo, bool fAttach);

		//●指定されたウィンドウをアクティブ化します。 
		[DllImport("user32.dll", SetLastError = true)]
		public static extern IntPtr SetActiveWindow(IntPtr hWnd);
		#endregion

		#region "定数/変数定義"
		public static String FnF52GlobalMutex           = @"Global\FnF52";
		/// <summary>
		/// Holds zero until Main registers the message string below.
		/// </summary>
		public static UInt32 TFnF52WindowMessage        = 0;
		public static String TFnF52WindowMessageString  = "MSG_TFNF52CTRL";
		public static UInt32 TFNF52MSG_Refresh          = 0;
		#endregion

		[STAThread]		//WindowsFormsアプリケーションが使用するCOMコンポーネントである場合
		static int Main(string[] args)
		{
			// 起動引数チェック
			DisplayConfOption option = DisplayConfOption.Conf;

			// Only args[0] selects the option. An unrecognised or missing value leaves Conf, so
			// "/x" opens the settings dialog, while "/o extend" gives Output and is read further
			// below.
			if (args.Length > 0)
				switch (args[0])
				{
					case "/s":
						option = DisplayConfOption.Save;
						break;
					case "/c":
						option = DisplayConfOption.Conf;
						break;
					case "/o":
						option = DisplayConfOption.Output;
						break;
				}

			// ２重起動チェック

			String mutexName = Application.ProductName + option;

			// Concatenating the enum writes its name, for example the product name followed by
			// "Save". So /s and /c can run side by side, while a second /s is refused.
			Mutex mutex = new Mutex(false, mutexName);
			// A zero timeout tests ownership without blocking.
			if (!mutex.WaitOne(0, false))
			{
				ShowPrevProcess();
				return 1;
			}

			// Win32APIのメッセージ名からメッセージIDを取得
			TFnF52WindowMessage = RegisterWindowMessage(TFnF52WindowMessageString);


			// WindowsFormsアプリケーション用に対応した形式でレンダリングする
			Application.EnableVisualStyles();
			// WindowsFormsアプリケーションのデフォルトのテキストレンダリング方式を指定する
			Application.SetCompatibleTextRenderingDefault(false);
		
			switch (option)
			{
				case DisplayConfOption.Save:
						Application.Run(new FormSave());
					break;

				case DisplayConfOption.Conf:
						Application.Run(new FormDispConf());
					break;

				case DisplayConfOption.Output:

					// Toggle is kept when no second argument is given or when it is neither clone
					// nor extend.
					Solvimex.Display.Topology dispConf = Solvimex.Display.Topology.Toggle;
					if(args.Length > 1)
					{
						switch(args[1])
						{
							case "clone":  dispConf = Solvimex.Display.Topology.Clone;     break;
							case "extend": dispConf = Solvimex.Display.Topology.Extend;    break;
						}
					}

					Application.Run(new FormDispConf(dispConf) );
					break;
			}

			// Released on the same thread that acquired it, after Application.Run returns when the
			// form closes.
			mutex.ReleaseMutex();

			return 0;
		}

		/// <summary>
		/// プロセスの１重起動
		/// </summary>
		/// <returns></returns>
		public static bool ShowPrevProcess()
		{
			Process currentProcess = Process.GetCurrentProcess();
			Process[] processes = Process.GetProcessesByName(currentProcess.ProcessName);

			int currentId = currentProcess.Id;
			// Brings forward the first other process with the same name, whichever option it was
			// started with, so it may not be the dialog whose mutex was held. Returns false if
			// none is found.
			foreach (Process process in processes)
			{
				if (process.Id != currentId)
				{
					ShowWindow(process.MainWindowHandle, SW_NORMAL);
					SetForegroundWindow(process.MainWindowHandle);
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// 指定したフォームをアクティブにします
		/// </summary>
		/// <param name="form"></param>
		/// <param name="Handle"></param>
		public static void FormActivate(Form form, IntPtr Handle)
		{
			//現在アクティブであるウィンドウを取得
			IntPtr hWndForcus = GetForegroundWindow();
			//アクティブであるウィンドウを作成したスレッドID, プロセスIDを取得
			int dlgTid = GetWindowThreadProcessId(hWndForcus, IntPtr.Zero);

			//現在のスレッドID取得
			int thisTid = AppDomain.GetCurrentThreadId();
			//フォームがアクティブになっているウィンドウを作成したスレッドに、
			//このスレッドの入力をアタッチする
			AttachThreadInput(thisTid, dlgTid, true);

			//ウィンドウにフォーカスを合わせる
			SetForegroundWindow(form.Handle);

			//アクティブにする
			SetActiveWindow(Handle);

			//フォームがアクティブになっているウィンドウを作成したスレッドに、
			//このスレッドの入力をアタッチを解除
			AttachThreadInput(thisTid, dlgTid, false);
		}
	} // EOC Program
} // EON DisplayConf
