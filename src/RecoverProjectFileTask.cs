using System;
using System.IO;

using NAnt.Core;
using NAnt.Core.Attributes;
using NAnt.Core.Util;

namespace NAnt.Contrib.Tasks {
	/// <summary>
	/// Recover a corrupted .NET project file.
	/// </summary>
	/// <remarks>
	/// <para>Swaps the contents of the project file with the contents of 
	/// its <c>.copy</c> file, when both files exist.</para>
	/// </remarks>
	/// <example>
	///   <para>Recover corrupted .NET project file.</para>
	///   <code>
	///<![CDATA[
	/// <recoverprojectfile path="ExampleProject.csproj" />
	/// ]]>
	///   </code>
	/// </example>
	[TaskName("recoverprojectfile")]
	public class RecoverProjectFileTask : Task {
	    #region Private Instance Fields

		string _path = "";

		#endregion Private Instance Fields

		#region Public Instance Properties

        /// <summary>
        /// The project file to recover.
        /// </summary>
		[TaskAttribute("path")]
        [StringValidator(AllowEmpty=false)]
        public string Path {
            // Resolved against the project's base directory on every read, so a relative path like
            // "App.csproj" becomes absolute only here.
            get { return Project.GetFullPath(_path); }
            // An empty value is stored as null, which ExecuteTask checks before resolving the
            // path.
            set { _path = StringUtils.ConvertEmptyToNull(value); }
        }

		#endregion Public Instance Properties

		#region Override implementation of Task

        /// <summary>
        /// Recover corrupted project.
        /// </summary>
        protected override void ExecuteTask() {
        	try {
				// A null path skips GetFullPath, and File.Exists(null) returns false, so the task
				// logs "Nothing to swap".
				string projectFilePath = _path == null ? null : Path;

				if ((File.Exists(projectFilePath)) && (File.Exists(projectFilePath + ".copy"))) {
					// file exists, so swap the contents

					// load the project file and its copy
					StreamReader projectFileReader = new StreamReader(projectFilePath);
					StreamReader copyFileReader = null;

					string projectFileContents;
					string copyFileContents;

					// Both files are read fully into memory before either is opened for writing,
					// because writing empties the file.
					try {
						copyFileReader = new StreamReader(projectFilePath + ".copy");
						projectFileContents = projectFileReader.ReadToEnd();
						copyFileContents = copyFileReader.ReadToEnd();
					}
					finally {
						projectFileReader.Close();
						if (copyFileReader != null) copyFileReader.Close();
					}

					// now save the project file contents to the .copy file and
					// save the .copy file contents to the project file
					StreamWriter projectFileWriter = new StreamWriter(File.OpenWrite(projectFilePath));
					StreamWriter copyFileWriter = null;
					// Both files are opened before either is emptied; if a write then fails,
					// either file may be left empty.
					try {
						copyFileWriter = new StreamWriter(File.OpenWrite(projectFilePath + ".copy"));
						projectFileWriter.BaseStream.SetLength(0);
						copyFileWriter.BaseStream.SetLength(0);
						projectFileWriter.Write(copyFileContents);
						copyFileWriter.Write(projectFileContents);
					}
					finally {
						projectFileWriter.Close();
						if (copyFileWriter != null) copyFileWriter.Close();
					}

					// log success
					Log(Level.Info, LogPrefix + "Recovered the Project File " + projectFilePath);				
				} else {
					Log(Level.Info, LogPrefix + "Nothing to swap");
				}
        	} catch (Exception e) {
				// Every failure is logged at Info level rather than rethrown, so the build
				// continues.
				Log(Level.Info, LogPrefix + e.Message);
			}
        }

		#endregion Override implementation of Task
	}
}
