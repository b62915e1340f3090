using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace System.Runtime.CompilerServices
{
	[AttributeUsage(AttributeTargets.Method)]
	sealed class ModuleInitializerAttribute : Attribute { }
}

namespace Tests
{
	/// <summary>
	/// Without a licence the editor shows its modal trial reminder 5 s after start and every 2
	/// minutes. The tests answer it as a user does: they close it, on its own thread.
	/// </summary>
	static class TrialReminder
	{
		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void Answer()
		{
			Thread watcher = new Thread(() =>
			{
				while (true)
				{
					Thread.Sleep(200);
					try
					{
						foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
							if (f.GetType().Name == "CTrialDialog" && f.Visible)
								f.BeginInvoke(new MethodInvoker(f.Close));
					}
					catch { }
				}
			});
			watcher.IsBackground = true;
			watcher.Start();
		}
	}
}
