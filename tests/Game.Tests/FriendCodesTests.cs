using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Friend codes: registration, the own code and its keys, sharing, a friend's code typed or
	/// pasted, keys opening the gated chapter. The server runs in the test so that several runs
	/// (players) share it.
	/// </summary>
	public class FriendCodesTests
	{
		const string Net = "wait 1\n";
		// Registration is sent 5 s after start; the first tap dismisses the IAP warning.
		const string Start = "wait 6\n" + Net + "tap 5 5\nwait 2\n";
		// The rate-us window, shown once in the main world after some play, is put off.
		const string ToMain = "click Main World\nclick Yes\nwait 3\nclick Later\n";
		const string Chapter1 = "drag np 3 150 0\ntapat np goal\nwait 8\n"
			+ "drag np 3 150 0\nwait 1\ndrag np 3 150 -150\nwait 1\ntapat np goal\nwait 8\n"
			+ "tap 5 5\nwait 2\ntap 5 5\nwait 2\ntap 5 5\nwait 2\ntap 5 5\nwait 4\n" + Net + "click Later\nwait 1\n";
		const string Chapter2 = "tapat np door 2\nwait 6\n"
			+ "drag np 2 0 150\nwait 1\ntapat np goal\nwait 8\ndrag np 2 0 150\nwait 1\ntapat np goal\nwait 8\n";
		const string SelfCode = "click Menu\nclick Invite Friends Button\nwait 1\n" + Net + "state\n";
		const string EnterCode = "click Menu\nclick Enter Code Button\nwait 1\n" + Net;
		const string Door3 = "tapat np hall 2\nwait 4\ntapat np door 3\nwait 6\nstate\n";

		// Test runs block pool threads while waiting for the program; the server here must still answer.
		static FriendCodesTests() { ThreadPool.SetMinThreads(64, 64); }

		static string Run(int port, string profile, string commands)
		{
			return Play.Run(commands, profile, "English", "--server", port.ToString());
		}

		static string Code(string output)
		{
			return Play.Lines(output, "label: ").First(l => Regex.IsMatch(l, "^[A-Z0-9]{6}$"));
		}

		static int Locks(string output, string state)
		{
			return Play.Lines(output, "image: lock").Count(l => l.EndsWith(" " + state));
		}

		[Fact]
		public void OwnCodeIsSharedCopiedAndFriendsCodesAreChecked()
		{
			using var server = GameServer.Server.Start();
			var profile = Play.NewProfile();
			var o = Run(server.Port, profile, Start + ToMain + EnterCode + "click Paste\nstate\nclick Enter Code Close\n"
				+ SelfCode + "click Copy Code\nwait 1\nstate\nclick OK\nclick Share\nclick Share Twitter\nwait 3\n"
				+ "click Invite Close\nclick Self Code Close\n" + EnterCode
				+ "click Paste\nstate\ntype Code Input ab\nstate\ntype Code Input ZZZZZZ\n" + Net + "state\n");
			var code = Code(o);
			Assert.Contains("label: Each friend who plays up to chapter", o);
			Assert.Equal(10, Locks(o, "locked"));
			Assert.Contains("label: The invitation is copied to the clipboard", o);
			Assert.Contains(Play.Lines(o, "OpenURL: "), u => u.StartsWith("https://twitter.com/") && u.Contains(code));
			Assert.Contains("label: The clipboard is empty", o);
			Assert.Contains("label: Invalid code: Playwithme!Herei", o);
			Assert.Contains("label: Wrong code.", o);
			Assert.Contains("label: This code does not exist. Please check it and try again.", o);
			// The next run (registered on the same server): the player's own code.
			o = Run(server.Port, profile, Start + "click Later\n" + EnterCode + "type Code Input " + code + "\nstate\n");
			Assert.Contains("label: You entered your own code :(", o);
		}

		/// <summary>
		/// Player A reaches the gate (chapter 3): registered, the server's token does not unlock
		/// the full version, so the door asks to buy. Friend B enters A's code after chapter 1 (the
		/// reward chapter 2 opened): A gets a key, and the door starts chapter 3.
		/// </summary>
		[Fact]
		public void AFriendsKeyOpensTheGatedChapter()
		{
			using var server = GameServer.Server.Start();
			string a = Play.NewProfile(), b = Play.NewProfile();
			var code = Code(Run(server.Port, a, Start + Chapter1 + Chapter2 + SelfCode));
			var o = Run(server.Port, a, Start + "click Later\n" + Door3);
			Assert.Equal("Get Full Version", Play.Last(o, "window: "));
			o = Run(server.Port, b, Start + Chapter1 + EnterCode + "type Code Input " + code + "\n" + Net + "wait 1\nstate\nclick OK\nstate\n");
			Assert.Contains("label: When you reach chapter 2, your friend gets a key too!", o);
			Assert.Contains("label: Code accepted: " + code, o);
			o = Run(server.Port, a, Start + "click Later\nstate\nclick OK\n" + SelfCode + "click Self Code Close\nclick Main Menu Close\n" + Door3);
			Assert.Contains("label: You have 1 keys! Chapters up to 3 are open.", o);
			Assert.Equal(1, Locks(o, "unlocked"));
			Assert.Equal("3-1", Play.Last(o, "scene: "));
		}

		/// <summary>
		/// A first run whose device id the server already holds (the profile was copied before its
		/// first registration): the duplicate is answered with an error, and a new id is registered.
		/// </summary>
		[Fact]
		public void ADuplicateDeviceIdIsReplacedAndRegistered()
		{
			using var server = GameServer.Server.Start();
			string a = Play.NewProfile(), b = Play.NewProfile();
			Run(server.Port, a, "wait 1\n");
			File.Copy(Path.Combine(a, "playerprefs.txt"), Path.Combine(b, "playerprefs.txt"));
			Run(server.Port, a, Start);
			var o = Run(server.Port, b, Start + "wait 10\n" + Net + ToMain + SelfCode);
			Assert.Contains("Guid already exist, repeating registration...", o);
			Assert.Matches("^[A-Z0-9]{6}$", Code(o));
		}

		/// <summary>
		/// A server whose replies carry a wrong HASH: every reply is rejected, registration is sent
		/// again, and the friends windows show the server error message instead of opening.
		/// </summary>
		[Fact]
		public void AReplyWithAWrongHashIsRejectedAndRegistrationRepeats()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int registrations = 0;
			System.Threading.Tasks.Task.Run(async () =>
			{
				try
				{
					while (true)
						using (var c = await listener.AcceptTcpClientAsync())
						{
							var s = c.GetStream();
							var buf = new byte[65536];
							var request = Encoding.Latin1.GetString(buf, 0, await s.ReadAsync(buf));
							var length = Regex.Match(request, @"Content-Length: *(\d+)", RegexOptions.IgnoreCase);
							while (length.Success && request.Length < request.IndexOf("\r\n\r\n") + 4 + int.Parse(length.Groups[1].Value))
								request += Encoding.Latin1.GetString(buf, 0, await s.ReadAsync(buf));
							if (request.Contains("RegisterNewUser")) Interlocked.Increment(ref registrations);
							var body = request.Contains("evoexplores") ? "<UserState><salt>AAAA</salt><invite>ABCDEF</invite><errorCode>0</errorCode></UserState>" : "";
							await s.WriteAsync(Encoding.UTF8.GetBytes("HTTP/1.1 200 OK\r\nHASH: 0\r\nContent-Length: " + body.Length
								+ "\r\nConnection: close\r\n\r\n" + body));
						}
				}
				catch (Exception) { }
			});
			try
			{
				var o = Run(((IPEndPoint) listener.LocalEndpoint).Port, null, Start + "wait 10\n" + Net + ToMain + SelfCode);
				Assert.Contains("[Log] Hash is not correct", o);
				Assert.True(registrations >= 2, "registrations: " + registrations);
				Assert.Equal("Modal", Play.Last(o, "window: "));
				Assert.Contains("label: Could not connect to the server", o);
			}
			finally { listener.Stop(); }
		}
	}
}
