/*
 * Command-line entry point: the first argument chooses the live joystick monitor or the scripted
 * interactable scene. Anything else, or a malformed option, prints the usage and exits with 2.
 */
using System;
using System.Globalization;

internal static class Program
{
    private const string Usage =
        "usage: example joysticks [--frames N] [--vibrate MOTOR LEVEL]\n" +
        "       example scene ACTION...   (ACTION: take ITEM | use OBJECT | unlock OBJECT)";

    private static int Main(string[] args)
    {
        if (args.Length > 0 && args[0] == "joysticks") return Joysticks(args);
        if (args.Length > 0 && args[0] == "scene") return RunScene(args);
        Console.Error.WriteLine(Usage);
        return 2;
    }

    private static int Joysticks(string[] args)
    {
        int frames = 300, motor = -1;
        float level = 0f;
        for (int i = 1; i < args.Length; i++)
        {
            // An option without enough values left after it falls through to the usage error. A
            // value that is not a number makes Parse throw.
            if (args[i] == "--frames" && i + 1 < args.Length) frames = int.Parse(args[++i], CultureInfo.InvariantCulture);
            else if (args[i] == "--vibrate" && i + 2 < args.Length)
            {
                motor = int.Parse(args[++i], CultureInfo.InvariantCulture);
                level = float.Parse(args[++i], CultureInfo.InvariantCulture);
            }
            else
            {
                Console.Error.WriteLine(Usage);
                return 2;
            }
        }
        // The using block disposes the host, which stops any vibration it started.
        using (JoystickHost host = new JoystickHost(motor, level))
        {
            host.Run(frames);
        }
        return 0;
    }

    private static int RunScene(string[] args)
    {
        // The arguments must be the command plus verb and target pairs, so the total is odd; for
        // example scene take ITEM use OBJECT has five.
        if (args.Length % 2 == 0)
        {
            Console.Error.WriteLine(Usage);
            return 2;
        }
        using (Scene scene = new Scene())
        {
            for (int i = 1; i + 1 < args.Length; i += 2)
            {
                Console.WriteLine("> " + args[i] + " " + args[i + 1]);
                string error = scene.Run(args[i], args[i + 1]);
                if (error != null) Console.WriteLine("  " + error);
                // One frame runs after each action, then the report shows and clears what that
                // action caused.
                scene.Step();
                foreach (string line in scene.Report()) Console.WriteLine(line);
            }
        }
        return 0;
    }
}
