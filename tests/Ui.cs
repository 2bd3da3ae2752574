using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;

/// <summary>
/// Runs a form in a real message loop and takes one step a timer tick; keys are typed with xdotool.
/// </summary>
static class Ui
    {
    public static void Run(Form form, params Action[] steps)
        {
        var queue = new Queue<Action>(steps);
        Exception error = null;
        var timer = new Timer { Interval = 150 };
        timer.Tick += (s, e) =>
            {
            // The next step waits a full interval after this one, so that keys typed here are handled first.
            timer.Stop();
            try
                {
                if (queue.Count == 0) form.Close();
                else queue.Dequeue()();
                timer.Start();
                }
            catch (Exception ex)
                {
                error = ex;
                queue.Clear();
                form.Close();
                }
            };
        form.Shown += (s, e) => timer.Start();
        Application.Run(form);
        timer.Dispose();
        if (error != null) throw new Exception(error.Message, error);
        }

    public static void Key(Form form, string keys)
        {
        Process.Start("xdotool", "windowfocus --sync " + form.Handle + " key --delay 30 " + keys).WaitForExit();
        }
    }
