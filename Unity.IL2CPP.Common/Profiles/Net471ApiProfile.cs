/*
 * Compile-time profile backed by the 4.7.1-api folder under the Mono install's profile root, with
 * its Facades subfolder also searched. It narrows AllReferences to files whose names appear in a
 * fixed set of class library assembly names, so other .dll files in that folder are not
 * referenced. The default and minimum lists stay the inherited fixed ones. It is a
 * CompileTimeProfile but not a RuntimeProfile, so name lookup finds it only among compile-time
 * profiles.
 */
using System.Collections.Generic;
using System.Linq;
using NiceIO;

namespace Unity.IL2CPP.Common.Profiles
{
	public class Net471ApiProfile : CompileTimeProfile
	{
		// .Net CLI guidelines say all dll names are case-insenstive, but our file system treats the sharp.dll and .winmd districly by case
		// In case a dll is using the wrong case on disk, we will just hardcode the case we know
		static HashSet<string> allPossibleClassLibraryAssemblies = new HashSet<string>
		{
			"mscorlib.dll",
			"System.Activities.Core.Presentation.dll",
			"System.Activities.dll",
			"System.Activities.DurableInstancing.dll",
			"System.Activities.Presentation.dll",
			"System.AddIn.Contract.dll",
			"System.AddIn.dll",
			"System.ComponentModel.Composition.dll",
			"System.ComponentModel.Composition.Registration.dll",
			"System.ComponentModel.DataAnnotations.dll",
			"System.Configuration.dll",
			"System.Configuration.Install.dll",
			"System.Core.dll",
			"System.Data.DataSetExtensions.dll",
			"System.Data.dll",
			"System.Data.Entity.Design.dll",
			"System.Data.Entity.dll",
			"System.Data.Linq.dll",
			"System.Data.OracleClient.dll",
			"System.Data.Services.Client.dll",
			"System.Data.Services.Design.dll",
			"System.Data.Services.dll",
			"System.Data.SqlXml.dll",
			"System.Deployment.dll",
			"System.Design.dll",
			"System.Device.dll",
			"System.Diagnostics.Tracing.dll",
			"System.DirectoryServices.AccountManagement.dll",
			"System.DirectoryServices.dll",
			"System.DirectoryServices.Protocols.dll",
			"System.dll",
			"System.Drawing.Design.dll",
			"System.Drawing.dll",
			"System.Dynamic.dll",
			"System.EnterpriseServices.dll",
			"System.EnterpriseServices.Thunk.dll",
			"System.EnterpriseServices.Wrapper.dll",
			"System.IdentityModel.dll",
			"System.IdentityModel.Selectors.dll",
			"System.IdentityModel.Services.dll",
			"System.IO.Compression.dll",
			"System.IO.Compression.FileSystem.dll",
			"System.IO.Log.dll",
			"System.Management.dll",
			"System.Management.Instrumentation.dll",
			"System.Messaging.dll",
			"System.Net.dll",
			"System.Net.Http.dll",
			"System.Net.Http.WebRequest.dll",
			"System.Numerics.dll",
			"System.Printing.dll",
			"System.Reflection.Context.dll",
			"System.Runtime.Caching.dll",
			"System.Runtime.DurableInstancing.dll",
			"System.Runtime.Remoting.dll",
			"System.Runtime.Serialization.dll",
			"System.Runtime.Serialization.Formatters.Soap.dll",
			"System.Security.dll",
			"System.ServiceModel.Activation.dll",
			"System.ServiceModel.Activities.dll",
			"System.ServiceModel.Channels.dll",
			"System.ServiceModel.Discovery.dll",
			"System.ServiceModel.dll",
			"System.ServiceModel.Routing.dll",
			"System.ServiceModel.Web.dll",
			"System.ServiceProcess.dll",
			"System.Speech.dll",
			"System.Transactions.dll",
			"System.Web.Abstractions.dll",
			"System.Web.ApplicationServices.dll",
			"System.Web.DataVisualization.Design.dll",
			"System.Web.DataVisualization.dll",
			"System.Web.dll",
			"System.Web.DynamicData.Design.dll",
			"System.Web.DynamicData.dll",
			"System.Web.Entity.Design.dll",
			"System.Web.Entity.dll",
			"System.Web.Extensions.Design.dll",
			"System.Web.Extensions.dll",
			"System.Web.Mobile.dll",
			"System.Web.RegularExpressions.dll",
			"System.Web.Routing.dll",
			"System.Web.Services.dll",
			"System.Windows.Controls.Ribbon.dll",
			"System.Windows.dll",
			"System.Windows.Forms.DataVisualization.Design.dll",
			"System.Windows.Forms.DataVisualization.dll",
			"System.Windows.Forms.dll",
			"System.Windows.Input.Manipulations.dll",
			"System.Windows.Presentation.dll",
			"System.Workflow.Activities.dll",
			"System.Workflow.ComponentModel.dll",
			"System.Workflow.Runtime.dll",
			"System.WorkflowServices.dll",
			"System.Xaml.dll",
			"System.Xml.dll",
			"System.Xml.Linq.dll",
			"System.Xml.Serialization.dll"
		};

		/// <summary>
		/// Lower-cased to net471api when the profile table is built, so a lookup with any casing of
		/// this name finds it.
		/// </summary>
		public override string Name => "Net471Api";

		public override NPath ProfilePath
		{
			get { return MonoInstall.RootProfileDirectory.Combine("4.7.1-api"); }
		}

		/// <summary>
		/// With both flags true, SearchDirectories yields the 4.7.1-api folder first and then its
		/// Facades subfolder, and the generated mono path lists them in that order.
		/// </summary>
		public override bool HasProfilePath => true;

		public override bool HasFacadesPath => true;

		public override IEnumerable<string> AdditionalManagedDefines
		{
			get
			{
				// Same managed symbol as the Net45 runtime profile, so code guarded by NET45
				// compiles against this profile too.
				yield return "NET45";
			}
		}

		public override IEnumerable<NPath> AllReferences
		{
			get
			{
				// FileName includes the extension, which matches the form of the set entries. The
				// set uses the default string comparer, so matching is case-sensitive:
				// System.Xml.dll on disk is kept, while system.xml.dll would be dropped.
				return ProfilePath.Files("*.dll").Where(f => IsNet471Assembly(f.FileName));
			}
		}

		/// <summary>
		/// Static, so any file name can be checked without a profile instance. It expects a bare
		/// name with extension such as System.Data.dll, not a full path.
		/// </summary>
		public static bool IsNet471Assembly(string fileName) => allPossibleClassLibraryAssemblies.Contains(fileName);
	}
}
