using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace Tests
{
	/// <summary>
	/// Without a licence the editor shows its modal trial reminder 5 s after start and every 2
	/// minutes, on the thread of its control, also for a control of an earlier test. The tests
	/// answer it as a user does: a watcher closes it on its own thread once it has been open for
	/// half a second.
	/// </summary>
	static class TrialReminder
	{
		static Thread s_Watcher;

		internal static void Answer()
		{
			if (s_Watcher != null) return;
			s_Watcher = new Thread(() =>
			{
				while (true)
				{
					Thread.Sleep(500);
					try
					{
						foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
							if (f.GetType().Name == "CTrialDialog" && f.Visible)
							{
								if (f.Tag != null) f.BeginInvoke(new MethodInvoker(f.Close));
								else f.Tag = s_Watcher;
							}
					}
					catch { }
				}
			});
			s_Watcher.IsBackground = true;
			s_Watcher.Start();
		}
	}
}
