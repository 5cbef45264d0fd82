/*
 * Maps the build output tree under one root folder to typed accessors for the deploy, tests, tools
 * and libraries folders, plus a profiles folder. Each nested directory object keeps a
 * back-reference to its BuildDirectory and rebuilds its path from the parent's root on every read,
 * so only the root itself is stored. Target accessors append a framework folder to their
 * directory, and DefaultTarget forwards to one of them.
 */
using NiceIO;

namespace Unity.IL2CPP.Common
{
    public class BuildDirectory
    {
        /// <summary>
        /// Filled on first use by Default and shared by every later caller.
        /// </summary>
        private static BuildDirectory _default;
        private readonly NPath _root;
        private readonly DeployDirectory _deploy;
        private readonly TestsDirectory _tests;
        private readonly ToolsDirectory _tools;
        private readonly LibrariesDirectory _libraries;

        /// <summary>
        /// The child objects receive this instance while it is still being constructed; they only
        /// store it and read Root later, when a path is requested.
        /// </summary>
        public BuildDirectory(NPath root)
        {
            _root = root;
            _deploy = new DeployDirectory(this);
            _tests = new TestsDirectory(this);
            _tools = new ToolsDirectory(this);
            _libraries = new LibrariesDirectory(this);
        }

        public static BuildDirectory Default
        {
            get
            {
                // Built on first read from the il2cpp root plus "build", then reused, so later
                // reads return the same object.
                if (_default == null)
                    _default = new BuildDirectory(CommonPaths.Il2CppRoot.Combine("build"));
                return _default;
            }
        }

        public NPath Root
        {
            get { return _root; }
        }

        public DeployDirectory Deploy
        {
            get { return _deploy; }
        }

        public TestsDirectory Tests
        {
            get { return _tests; }
        }

        public ToolsDirectory Tools
        {
            get { return _tools; }
        }

        public LibrariesDirectory Libraries
        {
            get { return _libraries; }
        }

        /// <summary>
        /// Sits directly under the root beside the nested directories and has no wrapper object of
        /// its own.
        /// </summary>
        public NPath Profiles
        {
            get { return _root.Combine("profiles"); }
        }

        public class DeployDirectory
        {
            private readonly BuildDirectory _parent;

            public DeployDirectory(BuildDirectory parent)
            {
                _parent = parent;
            }

            public NPath Path
            {
                get { return _parent.Root.Combine("deploy"); }
            }

            public NPath NetFramework
            {
                // For a root of /r/build this gives /r/build/deploy/net471.
                get { return Path.Combine("net471"); }
            }
        }

        public class LibrariesDirectory
        {
            private readonly BuildDirectory _parent;

            public LibrariesDirectory(BuildDirectory parent)
            {
                _parent = parent;
            }

            public NPath Path
            {
                get { return _parent.Root.Combine("lib"); }
            }

            public NPath DefaultTarget
            {
                // Libraries default to netstandard2.0, whereas tests and tools default to net471.
                get { return NetStandard; }
            }

            public NPath NetStandard
            {
                get { return Path.Combine("netstandard2.0"); }
            }
        }

        public class TestsDirectory
        {
            private readonly BuildDirectory _parent;

            public TestsDirectory(BuildDirectory parent)
            {
                _parent = parent;
            }

            public NPath Path
            {
                get { return _parent.Root.Combine("tests"); }
            }

            public NPath DefaultTarget
            {
                get { return NetFramework; }
            }

            public NPath NetFramework
            {
                get { return Path.Combine("net471"); }
            }
            
            public NPath BCLExtensions
            {
                // Appends two segments, so a root of /r/build gives
                // /r/build/tests/BCLExtensions/net471.
                get { return Path.Combine("BCLExtensions", "net471"); }
            }
        }

        public class ToolsDirectory
        {
            private readonly BuildDirectory _parent;

            public ToolsDirectory(BuildDirectory parent)
            {
                _parent = parent;
            }

            public NPath Path
            {
                get { return _parent.Root.Combine("tools"); }
            }

            public NPath DefaultTarget
            {
                // Changing which property this forwards to moves every caller that asks for the
                // default tools target.
                get { return NetFramework; }
            }

            public NPath NetFramework
            {
                get { return Path.Combine("net471"); }
            }
        }
    }
}
