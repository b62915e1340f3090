/*
 * Runs the calculator form's message loop on an STA thread.
 */
using System;
using System.Windows.Forms;

namespace Calc
{
	public class Program
	{
		[STAThread]
		static void Main()
		{
			Application.Run(new MainForm());
		}
	}
}
