// A plain stand-in for the host build tool's library: only the members that the task uses, so that
// it builds and runs here. Attributes are markers; nothing reads build files or validates values.
using System;
using System.Reflection;

using NAnt.Core.Attributes;

namespace NAnt.Core {
	/// <summary>
	/// A build project, with the base directory that relative paths are resolved against.
	/// </summary>
	public class Project {
		string _baseDirectory;

		public Project(string baseDirectory) {
			_baseDirectory = baseDirectory;
		}

		/// <summary>
		/// Resolves a path against the project's base directory.
		/// </summary>
		public string GetFullPath(string path) {
			return System.IO.Path.GetFullPath(path, _baseDirectory);
		}
	}

	public enum Level {
		Info
	}

	/// <summary>
	/// A task that the host runs.
	/// </summary>
	public abstract class Task {
		/// <summary>
		/// The project the task runs in, set by the host.
		/// </summary>
		public Project Project { get; set; }

		/// <summary>
		/// The task's name in brackets, as in <c>[recoverprojectfile] </c>.
		/// </summary>
		protected string LogPrefix {
			get { return "[" + GetType().GetCustomAttribute<TaskNameAttribute>().Name + "] "; }
		}

		/// <summary>
		/// Runs the task.
		/// </summary>
		public void Execute() {
			ExecuteTask();
		}

		protected abstract void ExecuteTask();

		/// <summary>
		/// Writes a message to the console.
		/// </summary>
		public void Log(Level messageLevel, string message) {
			Console.WriteLine(message);
		}
	}
}

namespace NAnt.Core.Attributes {
	public class TaskNameAttribute : Attribute {
		public TaskNameAttribute(string name) {
			Name = name;
		}

		public string Name { get; }
	}

	public class TaskAttributeAttribute : Attribute {
		public TaskAttributeAttribute(string name) {
		}
	}

	public class StringValidatorAttribute : Attribute {
		public bool AllowEmpty { get; set; }
	}
}

namespace NAnt.Core.Util {
	public static class StringUtils {
		/// <summary>
		/// Gives null for an empty string, and any other value itself.
		/// </summary>
		public static string ConvertEmptyToNull(string value) {
			return value == "" ? null : value;
		}
	}
}
