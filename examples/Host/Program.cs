// The example host: does the host's part of the game (Unity's) and no more. It builds the scene in code,
// runs the frame loop in real time and passes typed input in: "click <button name>", "key <KeyCode>", "button two"
// (the right controller's button two), "quit".
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

namespace TELVEZO.Host
{
    public static class Program
    {
        public static void Main()
        {
            Scene.Build();
            var lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null) lines.Add(line);
                lines.Add("quit");
            }) { IsBackground = true }.Start();

            var clock = Stopwatch.StartNew();
            double last = 0;
            while (!UnityHost.QuitRequested)
            {
                while (lines.TryTake(out var line)) Handle(line.Trim());
                Thread.Sleep(16);
                double now = clock.Elapsed.TotalSeconds;
                UnityHost.Step((float)Math.Min(now - last, 0.1));
                last = now;
                foreach (var key in Enum.GetNames(typeof(KeyCode))) UnityHost.Release(key);
            }
        }

        static void Handle(string line)
        {
            var parts = line.Split(' ', 2);
            var arg = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0])
            {
                case "click":
                    if (!UnityHost.Click(arg)) Console.WriteLine("No button named " + arg);
                    break;
                case "key":
                    UnityHost.Press(arg);
                    break;
                case "button" when arg == "two":
                    SingletonInstance<VRManager>.Instance.controllerRight.GetComponent<VRTK.VRTK_ControllerEvents>().PressButtonTwo();
                    break;
                case "quit":
                    Application.Quit();
                    break;
                case "":
                    break;
                default:
                    Console.WriteLine("Commands: click <button name>, key <KeyCode>, button two, quit");
                    break;
            }
        }
    }
}
