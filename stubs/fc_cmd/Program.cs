// Stand-in for the file-protection client's command-line tool (fc_cmd.exe). It answers exactly
// the calls the add-in's ManagedFCCmd makes: -user_info, -preset_info, -bv_preset_info, -encrypt
// and -bv_encrypt. The signed-in user and the user's templates come from fc_cmd.txt beside it.
// Files are really encrypted (AES) with a header naming the template and the recipients; errors
// exit with the tool's own codes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace FcCmd
{
    internal sealed class ToolError : Exception
    {
        internal ToolError(int code, string message) : base(message) { Code = code; }
        internal int Code { get; private set; }
    }

    internal sealed class Template
    {
        internal ulong Id;
        internal string Name;
        internal bool IsPersonal;
        internal int RecipientsType;
        internal bool IsBV;
    }

    internal static class Program
    {
        // The tool's exit codes used here (FCCmdRET in the add-in's ManagedFCCmd).
        internal const int SUCCESS = 0, E_INVALID_PARAM = -2, E_ISFFF = -12, E_FILE_NOT_FOUND = -13,
            E_FILE_IO = -15, E_FILE_EXIST = -16, E_ISFBFF = -17, E_AUTH = -30, E_USER_NOT_FOUND = -34,
            E_INVALID_PRESET = -36, FBFF_E_ISFFF = -51;

        private static readonly string[] Commands = { "-user_info", "-preset_info", "-bv_preset_info", "-encrypt", "-bv_encrypt" };
        private static readonly string[] Switches = { "-current", "-S", "-isPersonal", "-recipientsType", "-rcpt" };
        private static readonly string[] Valued = { "-user", "-fcaddr", "-cid", "-src", "-dest", "-preset", "-fmail" };
        internal const string FclMagic = "FCL1";
        internal const string BVMarker = "<meta name=\"fbff\"";

        private static int Main(string[] args)
        {
            try
            {
                Run(args);
                return SUCCESS;
            }
            catch (ToolError e)
            {
                Console.Error.WriteLine("fc_cmd: " + e.Message);
                return e.Code;
            }
            catch (IOException e)
            {
                Console.Error.WriteLine("fc_cmd: " + e.Message);
                return E_FILE_IO;
            }
        }

        private static void Run(string[] args)
        {
            var options = new Dictionary<string, string>();
            for (int i = 0; i < args.Length; i++)
            {
                if (Valued.Contains(args[i]) && i + 1 < args.Length) options[args[i]] = args[++i];
                else if (Commands.Contains(args[i]) || Switches.Contains(args[i])) options[args[i]] = null;
                else throw new ToolError(E_INVALID_PARAM, "unexpected argument " + args[i]);
            }
            string[] asked = Commands.Where(options.ContainsKey).ToArray();
            if (asked.Length != 1) throw new ToolError(E_INVALID_PARAM, "give one of " + string.Join(", ", Commands));
            if (!options.ContainsKey("-dest")) throw new ToolError(E_INVALID_PARAM, "-dest is missing");

            var account = Account.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "fc_cmd.txt"));
            string command = asked[0];
            if (command == "-user_info")
            {
                if (!options.ContainsKey("-current")) throw new ToolError(E_INVALID_PARAM, "-current is missing");
                WriteLines(options["-dest"], new[] { "-user:" + account.User + "\t-fcaddr:" + account.Server + "\t-cid:" + account.Cid });
                return;
            }

            account.CheckSignedIn(Value(options, "-user"), Value(options, "-fcaddr"), Value(options, "-cid"));
            if (command == "-preset_info" || command == "-bv_preset_info")
            {
                bool bv = command == "-bv_preset_info";
                WriteLines(options["-dest"], account.Templates.Where(t => t.IsBV == bv).Select(t =>
                    "-preset:" + t.Id + "\t-pname:" + t.Name
                    + (options.ContainsKey("-isPersonal") ? "\t-isPersonal:" + (t.IsPersonal ? 1 : 0) : "")
                    + (options.ContainsKey("-recipientsType") ? "\t-recipientsType:" + t.RecipientsType : "")));
                return;
            }

            ulong presetId;
            if (!ulong.TryParse(Value(options, "-preset"), out presetId)) throw new ToolError(E_INVALID_PARAM, "-preset is not a template id");
            if (!options.ContainsKey("-rcpt")) throw new ToolError(E_INVALID_PARAM, "-rcpt is missing");
            Protector.Protect(command == "-bv_encrypt", account, presetId, Value(options, "-src"), options["-dest"], Value(options, "-fmail"));
        }

        private static string Value(Dictionary<string, string> options, string name)
        {
            string value;
            if (!options.TryGetValue(name, out value) || value == null) throw new ToolError(E_INVALID_PARAM, name + " is missing");
            return value;
        }

        private static void WriteLines(string path, IEnumerable<string> lines)
        {
            File.WriteAllLines(path, lines, new UnicodeEncoding(false, true));
        }
    }

    /// <summary>The signed-in user and the user's templates.</summary>
    internal sealed class Account
    {
        internal string User, Server, Cid;
        internal readonly List<Template> Templates = new List<Template>();

        internal static Account Load(string path)
        {
            var account = new Account();
            if (!File.Exists(path)) throw new ToolError(Program.E_AUTH, "no user is signed in");
            foreach (string line in File.ReadAllLines(path))
            {
                string[] f = line.Split('\t');
                if (line.StartsWith("#") || f.Length < 2) continue;
                switch (f[0])
                {
                    case "user": account.User = f[1]; break;
                    case "fcaddr": account.Server = f[1]; break;
                    case "cid": account.Cid = f[1]; break;
                    case "template":
                        if (f.Length < 6) throw new ToolError(Program.E_FILE_IO, "bad template line: " + line);
                        account.Templates.Add(new Template
                        {
                            Id = ulong.Parse(f[1]), Name = f[2], IsPersonal = f[3] == "1",
                            RecipientsType = int.Parse(f[4]), IsBV = f[5] == "BV",
                        });
                        break;
                }
            }
            if (string.IsNullOrEmpty(account.User)) throw new ToolError(Program.E_AUTH, "no user is signed in");
            return account;
        }

        internal void CheckSignedIn(string user, string server, string cid)
        {
            if (user != User || server != Server || cid != Cid)
                throw new ToolError(Program.E_USER_NOT_FOUND, "the user " + user + " of " + server + " (" + cid + ") is not the signed-in user");
        }
    }

    /// <summary>Encrypts a file for a template: a protected file (.fcl) or a BV page (.html).</summary>
    internal static class Protector
    {
        internal static void Protect(bool bv, Account account, ulong presetId, string src, string dest, string recipientsFile)
        {
            Template template = account.Templates.FirstOrDefault(t => t.Id == presetId && t.IsBV == bv);
            if (template == null) throw new ToolError(Program.E_INVALID_PRESET, "template " + presetId + " is not one of the user's " + (bv ? "BV" : "RalraLix") + " templates");
            if (!File.Exists(src)) throw new ToolError(Program.E_FILE_NOT_FOUND, "no file " + src);
            if (!File.Exists(recipientsFile)) throw new ToolError(Program.E_FILE_NOT_FOUND, "no file " + recipientsFile);
            if (File.Exists(dest)) throw new ToolError(Program.E_FILE_EXIST, dest + " exists");

            byte[] plain = File.ReadAllBytes(src);
            string head = Encoding.UTF8.GetString(plain, 0, Math.Min(plain.Length, 1024));
            if (head.Contains(Program.BVMarker)) throw new ToolError(Program.E_ISFBFF, src + " is a BV page");
            if (head.StartsWith(Program.FclMagic + "\n")) throw new ToolError(bv ? Program.FBFF_E_ISFFF : Program.E_ISFFF, src + " is protected");

            string recipients = string.Join(", ", File.ReadAllLines(recipientsFile).Where(r => r.Length > 0));
            byte[] salt = new byte[16], iv, cipher;
            using (var random = RandomNumberGenerator.Create()) random.GetBytes(salt);
            using (var kdf = new Rfc2898DeriveBytes(account.Cid + ":" + template.Id, salt, 10000))
            using (var aes = Aes.Create())
            {
                aes.Key = kdf.GetBytes(32);
                aes.GenerateIV();
                iv = aes.IV;
                using (var encryptor = aes.CreateEncryptor()) cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
            }

            if (bv)
            {
                File.WriteAllText(dest, "<!DOCTYPE html>\n<html><head>" + Program.BVMarker + " content=\"1\"><title>" + template.Name + "</title></head>\n"
                    + "<body><p>Protected with template " + template.Id + " " + template.Name + " for: " + recipients + "</p>\n"
                    + "<pre id=\"payload\" data-salt=\"" + Convert.ToBase64String(salt) + "\" data-iv=\"" + Convert.ToBase64String(iv) + "\">"
                    + Convert.ToBase64String(cipher) + "</pre></body></html>\n");
                return;
            }
            string header = Program.FclMagic + "\ntemplate: " + template.Id + " " + template.Name + "\nrecipients: " + recipients
                + "\nsalt: " + Convert.ToBase64String(salt) + "\niv: " + Convert.ToBase64String(iv) + "\n\n";
            using (var output = File.Create(dest))
            {
                byte[] bytes = Encoding.UTF8.GetBytes(header);
                output.Write(bytes, 0, bytes.Length);
                output.Write(cipher, 0, cipher.Length);
            }
        }
    }
}
