/*
 * Checks the recoverprojectfile task against real files. Each test writes files into its own fresh
 * temporary folder, runs the task with the console captured, then checks the logged text and the
 * files left behind; xUnit builds a new instance per test and calls Dispose, which deletes the
 * folder and everything in it.
 */
using System;
using System.IO;

using NAnt.Contrib.Tasks;
using NAnt.Core;
using Xunit;

namespace Tests {
	public class RecoverProjectFileTaskTests : IDisposable {
		string _folder = Directory.CreateTempSubdirectory().FullName;

		public void Dispose() {
			Directory.Delete(_folder, true);
		}

		/// <summary>
		/// Runs the task as the example does, in a project based in the temporary folder, and
		/// returns what it logged.
		/// </summary>
		string Run(string path) {
			RecoverProjectFileTask task = new RecoverProjectFileTask();
			task.Project = new Project(_folder);
			task.Path = path;
			TextWriter console = Console.Out;
			StringWriter log = new StringWriter();
			Console.SetOut(log);
			try {
				task.Execute();
			}
			finally {
				// Restoring in finally keeps a throwing task from leaving Console.Out redirected
				// for later tests.
				Console.SetOut(console);
			}
			// Trim drops the newline that Console.WriteLine adds.
			return log.ToString().Trim();
		}

		string Write(string name, string contents) {
			string path = Path.Combine(_folder, name);
			File.WriteAllText(path, contents);
			return path;
		}

		[Fact]
		public void SwapsProjectFileWithItsCopy() {
			string project = Write("App.csproj", "broken");
			Write("App.csproj.copy", "good");

			Assert.Equal("[recoverprojectfile] Recovered the Project File " + project, Run("App.csproj"));
			Assert.Equal("good", File.ReadAllText(project));
			// The contents trade places, so the broken text survives as the copy.
			Assert.Equal("broken", File.ReadAllText(project + ".copy"));
		}

		[Fact]
		public void KeepsProjectFileWhenCopyIsReadOnly() {
			string project = Write("App.csproj", "broken");
			// A file that even root can't open for writing.
			File.CreateSymbolicLink(project + ".copy", "/sys/devices/system/cpu/online");

			Assert.Contains("denied", Run("App.csproj"));
			Assert.Equal("broken", File.ReadAllText(project));
		}

		[Theory]
		[InlineData("")]
		[InlineData("App.csproj")]
		public void LogsNothingToSwap(string path) {
			string project = Write("App.csproj", "broken");

			Assert.Equal("[recoverprojectfile] Nothing to swap", Run(path));
			Assert.Equal("broken", File.ReadAllText(project));
			// Only App.csproj remains, so the task created no copy.
			Assert.Single(Directory.GetFiles(_folder));
		}

		[Fact]
		public void LogsFailureInsteadOfThrowing() {
			// A null character makes the path invalid, and the task is expected to log this with
			// its prefix instead of throwing from Execute.
			string log = Run("App\0.csproj");

			Assert.StartsWith("[recoverprojectfile] ", log);
			Assert.Contains("Null character", log);
		}
	}
}
