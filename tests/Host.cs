/*
 * Starts the example host with dotnet on a scene and talks to it over standard input and output,
 * as a player at a console would. A background thread copies the output into a shared buffer and
 * counts prompts, a '>' then a space at the very start, after a newline or after a space, dropping
 * them from the text. Do writes one command, then Wait blocks on the same lock until the prompt
 * count has grown by one or the output has ended. The other members parse the lines inspect
 * prints, and WalkTo and Aim turn goals into key and mouse commands.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

/// <summary>
/// One run of the host (example/) on a scene, played as a player types it: each command waits for the host's next
/// prompt and returns what it printed meanwhile.
/// </summary>
public sealed class Host : IDisposable
{
    private readonly Process _process;
    private readonly Thread _reader;
    private readonly StringBuilder _output = new StringBuilder();
    /// <summary>
    /// Prompts seen so far; Do waits for one more than it read before writing.
    /// </summary>
    private int _prompts;
    /// <summary>
    /// Set once output ends, which releases every waiter.
    /// </summary>
    private bool _ended;

    public Host(string scene)
    {
        var start = new ProcessStartInfo("dotnet")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            UseShellExecute = false,
            StandardOutputEncoding = Encoding.UTF8
        };
        // The host's example.dll is expected next to the test assembly.
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "example.dll"));
        start.ArgumentList.Add(scene);
        _process = Process.Start(start);
        var output = _process.StandardOutput;
        _reader = new Thread(() => Read(output)) { IsBackground = true };
        _reader.Start();
        // Blocks until the first prompt, so the scene has loaded before any command.
        Wait(1);
    }

    public string Log => Text(0);

    private void Read(StreamReader output)
    {
        int c;
        char last = '\n';
        while ((c = output.Read()) >= 0)
        {
            lock (_output)
            {
                // The '>' is already the buffer's last character, so the one before it sits at
                // Length − 2; on a prompt the '>' is removed and the space is never added.
                if (c == ' ' && last == '>' && (_output.Length < 2 || " \n".Contains(_output[_output.Length - 2])))
                {
                    _prompts++;
                    _output.Length--;
                    // Pulses come only per prompt or at the end, so Wait's 60 s limit runs between
                    // prompts, not between characters.
                    Monitor.PulseAll(_output);
                }
                else
                {
                    _output.Append((char)c);
                }
                last = (char)c;
            }
        }
        lock (_output)
        {
            _ended = true;
            Monitor.PulseAll(_output);
        }
    }

    private void Wait(int prompts)
    {
        lock (_output)
        {
            while (_prompts < prompts && !_ended)
            {
                if (!Monitor.Wait(_output, TimeSpan.FromSeconds(60)))
                {
                    throw new TimeoutException("The host did not answer:\n" + _output);
                }
            }
        }
    }

    private string Text(int from)
    {
        lock (_output)
        {
            return _output.ToString(from, _output.Length - from);
        }
    }

    /// <summary>Types one command and returns what the host printed for it.</summary>
    public string Do(string command)
    {
        int from;
        int prompts;
        lock (_output)
        {
            // Both are read under the lock before writing, so output for this command cannot land
            // before the start point or count toward an earlier prompt.
            from = _output.Length;
            prompts = _prompts + 1;
        }
        _process.StandardInput.WriteLine(command);
        // Also returns when the host exits, as after a quit command.
        Wait(prompts);
        return Text(from);
    }

    public bool Ended
    {
        get
        {
            lock (_output)
            {
                return _ended;
            }
        }
    }

    public string Inspect(string name) => Do("inspect \"" + name + "\"");

    /// <summary>A serialized field or public property as inspect prints it, e.g. Field("Knight", "PlayerEquipment.equippedWeapon").</summary>
    public string Field(string name, string field)
    {
        // Inspect lists members on lines indented by four spaces as "name = value"; a member that
        // is not listed gives null.
        var match = Regex.Match(Inspect(name), "^    " + Regex.Escape(field) + " = (.*)$", RegexOptions.Multiline);
        return match.Success ? match.Groups[1].Value : null;
    }

    public double Number(string name, string field) => double.Parse(Field(name, field), CultureInfo.InvariantCulture);

    public bool Exists(string name) => !Inspect(name).StartsWith("No object named");

    public bool Active(string name) => Inspect(name).Contains(" active=True ");

    public double[] Position(string name) => Vector(Regex.Match(Inspect(name), @"position=\(([^)]*)\)").Groups[1].Value);

    /// <summary>
    /// Rounded to 2 decimals so quaternions compare exactly, e.g. 0.7071 as 0.71.
    /// </summary>
    public double[] Rotation(string name) => Vector(Regex.Match(Inspect(name), @"rotation=\(([^)]*)\)").Groups[1].Value).Select(v => Math.Round(v, 2)).ToArray();

    public static double[] Vector(string text) => text.Trim('(', ')').Split(", ").Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray();

    /// <summary>
    /// Zip stops at the shorter array.
    /// </summary>
    public static double Distance(double[] a, double[] b) => Math.Sqrt(a.Zip(b, (x, y) => (x - y) * (x - y)).Sum());

    /// <summary>Walks the character toward a point on the ground for up to the given frames, ten at a time.</summary>
    public void WalkTo(string character, double x, double z, int frames, double within = 0.5)
    {
        for (int done = 0; done < frames; done += 10)
        {
            var here = Position(character);
            double dx = x - here[0];
            double dz = z - here[2];
            if (Math.Abs(dx) < within && Math.Abs(dz) < within)
            {
                return;
            }
            // Each axis gets its own key, d or q for +x or −x and z or s for +z or −z, and none
            // inside the margin: dx 3 and dz −1 give "10 d,s".
            var keys = (dx > within ? "d," : dx < -within ? "q," : "") + (dz > within ? "z" : dz < -within ? "s" : "");
            Do("10 " + keys.TrimEnd(','));
        }
    }

    /// <summary>
    /// Moves the mouse over the ground three steps from the character toward the target, as the character's camera
    /// (8 up and 6 behind, looking at it) sees it.
    /// </summary>
    public void Aim(string character, string target)
    {
        var from = Position(character);
        var to = Position(target);
        // Floored at 0.001 so that a target on top of the character causes no division by zero.
        double length = Math.Max(Math.Sqrt(Math.Pow(to[0] - from[0], 2) + Math.Pow(to[2] - from[2], 2)), 1e-3);
        double dx = (to[0] - from[0]) * 3 / length;
        // The aim point lies three units toward the target; adding 6 measures its z from the
        // camera, which sits 6 behind.
        double dz = (to[2] - from[2]) * 3 / length + 6;
        // From the camera at (0, 8, −6), looking along (0, −0.8, 0.6), the point (dx, −8, dz) has
        // depth 6.4 + 0.6·dz and height 0.8·dz − 4.8 along the view's up (0, 0.6, 0.8).
        double depth = 6.4 + 0.6 * dz;
        double tan = Math.Tan(Math.PI / 6);
        // Projected onto a 1920 by 1080 screen with a vertical half-angle of 30 degrees: a target
        // straight ahead gives dz 9, depth 11.8 and "mouse 960.0 730.2".
        Do(string.Format(CultureInfo.InvariantCulture, "mouse {0:F1} {1:F1}", (dx / depth / (tan * 16 / 9) + 1) * 960, ((0.8 * dz - 4.8) / depth / tan + 1) * 540));
    }

    public void Dispose()
    {
        try
        {
            // Closing input lets the host end by itself; after 10 s it is killed instead.
            _process.StandardInput.Close();
            if (!_process.WaitForExit(10000))
            {
                _process.Kill();
            }
            _reader.Join(10000);
        }
        catch (InvalidOperationException)
        {
        }
        // An InvalidOperationException from the steps above is ignored, so the process is still
        // disposed.
        _process.Dispose();
    }
}
