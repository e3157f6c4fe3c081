// Does the host tool's part: runs the recoverprojectfile task on the one argument, in a project
// whose base directory is the current directory.
using System.IO;

using NAnt.Contrib.Tasks;
using NAnt.Core;

namespace Example {
	class Program {
		static void Main(string[] args) {
			RecoverProjectFileTask task = new RecoverProjectFileTask();
			task.Project = new Project(Directory.GetCurrentDirectory());
			task.Path = args[0];
			task.Execute();
		}
	}
}
