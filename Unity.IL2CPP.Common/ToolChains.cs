/*
 * Maps each bundled compiler toolchain and SDK to concrete paths under one shared dependencies
 * folder, with one singleton instance per kind. Subclasses supply a folder name and may override
 * where the extracted files (Root) and the archive (BuildsZip) live. The *Current properties
 * choose the variant for the host OS and throw when none fits. Equality is by runtime type, so two
 * instances of the same class always compare equal.
 */
using System;
using NiceIO;

namespace Unity.IL2CPP.Common
{
    public static class ToolChains
    {
        /// <summary>
        /// Common base for all toolchains: its path properties derive from TopLevelRoot, and
        /// readiness is checked through Available and AssertReadyToUse.
        /// </summary>
        public abstract class BaseDependenciesToolChain
        {
            /// <summary>
            /// Folder of this toolchain relative to TopLevelRoot, also returned by ToString; some
            /// subclasses nest several levels in it, e.g.
            /// "ubuntu16_04-clang/x86_64-ubuntu16.04-linux-gnu".
            /// </summary>
            public abstract string DirectoryName { get; }

            protected BaseDependenciesToolChain()
            {
            }

            /// <summary>
            /// By default this only checks that the dependencies folder is available, not that this
            /// toolchain's own folder exists.
            /// </summary>
            public virtual bool Available => Il2CppDependencies.Available;

            /// <summary>
            /// Default extraction folder is TopLevelRoot/builds, the same folder for every subclass
            /// that does not override it (OSX, Windows, iOS, Android, Linux, NodeJs, Firefox,
            /// WindowsGamesSDK).
            /// </summary>
            public virtual NPath Root => TopLevelRoot.Combine("builds");
            /// <summary>
            /// Default archive sits beside the builds folder as TopLevelRoot/builds.zip; only Lumin
            /// overrides this.
            /// </summary>
            public virtual NPath BuildsZip => TopLevelRoot.Combine("builds.zip");

            protected NPath TopLevelRoot => CommonPaths.Il2CppDependencies;

            /// <summary>
            /// Throws InvalidOperationException when Available is false; callers invoke it before
            /// touching any toolchain path.
            /// </summary>
            public virtual void AssertReadyToUse()
            {
                if (!Available)
                    throw new InvalidOperationException("The toolchain is not available");
            }

            /// <summary>
            /// Deletes Root; because the default Root is shared, calling this on any toolchain that
            /// keeps the default removes the builds folder for all of them.
            /// </summary>
            public void DeleteExtractedIfExists()
            {
                if (Root.Exists())
                    Root.Delete();
            }

            public override string ToString()
            {
                return DirectoryName;
            }

            /// <summary>
            /// Hashes by runtime type to stay consistent with Equals, so every instance of one
            /// class gets the same hash.
            /// </summary>
            public override int GetHashCode()
            {
                return GetType().GetHashCode();
            }

            /// <summary>
            /// Any object of exactly the same runtime type is equal, whatever its state; a subclass
            /// instance never equals a base-class instance.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (obj == null)
                    return false;

                return GetType() == obj.GetType();
            }

            /// <summary>
            /// Two nulls are equal and one null is not; otherwise the runtime types decide, as in
            /// Equals.
            /// </summary>
            public static bool operator ==(BaseDependenciesToolChain left, BaseDependenciesToolChain right)
            {
                if (ReferenceEquals(left, null) || ReferenceEquals(right, null))
                    return ReferenceEquals(left, right);

                return left.GetType() == right.GetType();
            }

            public static bool operator !=(BaseDependenciesToolChain left, BaseDependenciesToolChain right)
            {
                return !(left == right);
            }
        }

        public class OSXDependenciesToolChain : BaseDependenciesToolChain
        {
            /// <summary>
            /// Mac toolchain: the SDK and the tools both resolve inside this folder under
            /// TopLevelRoot.
            /// </summary>
            public override string DirectoryName => "mac-toolchain-10_12";
            public NPath MacSDKDirectory => TopLevelRoot.Combine($"{DirectoryName}/MacOSX10.12.sdk");

            /// <summary>
            /// Resolves a path relative to the toolchain folder, e.g. "usr/bin/clang" becomes
            /// &lt;deps&gt;/mac-toolchain-10_12/usr/bin/clang.
            /// </summary>
            public NPath ToolPath(string path)
            {
                return TopLevelRoot.Combine(DirectoryName, path);
            }
        }

        public class WindowsDependenciesToolChain : BaseDependenciesToolChain
        {
            /// <summary>
            /// Visual Studio toolchain: the SDK and VC folders are nested under vs2017/builds
            /// inside the toolchain folder.
            /// </summary>
            public override string DirectoryName => "vs2017-toolchain";
            public NPath SDKDirectory => TopLevelRoot.Combine($"{DirectoryName}/vs2017/builds/SDK_v10");
            public NPath VCDirectory => TopLevelRoot.Combine($"{DirectoryName}/vs2017/builds/VC");

            /// <summary>
            /// Fixed version string paired with SDKDirectory; it is not read from disk.
            /// </summary>
            public string SDKVersion => "10.0.17134.0";
        }


        public class WindowsGamesSDKDependenciesToolChain : BaseDependenciesToolChain
        {
            /// <summary>
            /// Games SDK toolchain: its SDK directory is the toolchain folder itself, with no
            /// nested subfolder.
            /// </summary>
            public override string DirectoryName => "win10sdk_gdk";
            public NPath SDKDirectory => TopLevelRoot.Combine(DirectoryName);

            /// <summary>
            /// Fixed version string; it is not read from the SDK folder.
            /// </summary>
            public string SDKVersion => "10.0.18362.0";
        }

        public class iOSDependenciesToolChain : BaseDependenciesToolChain
        {
            public override string DirectoryName => "ios-tvos-toolchain";
            /// <summary>
            /// SDK path points into the bundled Xcode.app platform folder for a fixed iPhoneOS SDK.
            /// </summary>
            public NPath iOSSDKDirectory => TopLevelRoot.Combine($"{DirectoryName}/Xcode.app/Contents/Developer/Platforms/iPhoneOS.platform/Developer/SDKs/iPhoneOS10.1.sdk");

            /// <summary>
            /// Unlike the Mac ToolPath, this resolves inside Xcode's default toolchain, e.g.
            /// "usr/bin/clang" becomes
            /// &lt;deps&gt;/ios-tvos-toolchain/Xcode.app/Contents/Developer/Toolchains/XcodeDefault.xctoolchain/usr/bin/clang.
            /// </summary>
            public NPath ToolPath(string path)
            {
                return TopLevelRoot.Combine($"{DirectoryName}/Xcode.app/Contents/Developer/Toolchains/XcodeDefault.xctoolchain", path);
            }
        }

        public class AndroidDependenciesToolChain : BaseDependenciesToolChain
        {
            /// <summary>
            /// Android does not use DirectoryName for its paths; the SDK and NDK folders are chosen
            /// per host below.
            /// </summary>
            public override string DirectoryName => "";

            public NPath AndroidSDKDirectory
            {
                get
                {
                    // Host order is OSX, then Linux, with Windows as the fallback for any other
                    // host.
                    if (PlatformUtils.IsOSX())
                        return TopLevelRoot.Combine("android-sdk-darwin-x86_64");
                    if (PlatformUtils.IsLinux())
                        return TopLevelRoot.Combine("android-sdk-linux-x86_64");
                    return TopLevelRoot.Combine("android-sdk-windows-x86_64");
                }
            }

            public NPath AndroidNDKDirectory
            {
                get
                {
                    // Same host order as the SDK: OSX, then Linux, then Windows for any other
                    // host.
                    if (PlatformUtils.IsOSX())
                        return TopLevelRoot.Combine("android-ndk-mac");
                    if (PlatformUtils.IsLinux())
                        return TopLevelRoot.Combine("android-ndk-linux");
                    return TopLevelRoot.Combine("android-ndk-win");
                }
            }
        }

        public class LinuxDependenciesToolChain : BaseDependenciesToolChain
        {
            /// <summary>
            /// Linux clang toolchain; DirectoryName is two folders deep and anchors SDKPath.
            /// </summary>
            public override string DirectoryName => "ubuntu16_04-clang/x86_64-ubuntu16.04-linux-gnu";

            /// <summary>
            /// Paths chain from the SDK: SDKPath, its sysroot, then usr/bin inside the sysroot,
            /// e.g. &lt;deps&gt;/ubuntu16_04-clang/x86_64-ubuntu16.04-linux-gnu/sysroot/usr/bin.
            /// </summary>
            public NPath SDKPath => TopLevelRoot.Combine(DirectoryName);
            public NPath SysRoot => SDKPath.Combine("sysroot");
            public NPath ToolPath => SysRoot.Combine("usr/bin");
        }

        public class EmscriptenDependenciesToolChain : BaseDependenciesToolChain
        {
            /// <summary>
            /// Folder varies by host (OSX, then Linux, else Windows), so Root also moves, e.g. on
            /// Linux it is &lt;deps&gt;/emscripten-il2cpp-linux-x64/Emscripten/builds.
            /// </summary>
            public override string DirectoryName
            {
                get
                {
                    if (PlatformUtils.IsOSX()) return "emscripten-il2cpp-mac-x64/Emscripten";
                    if (PlatformUtils.IsLinux()) return "emscripten-il2cpp-linux-x64/Emscripten";
                    return "emscripten-il2cpp-win-x64/Emscripten";
                }
            }

            // In the case of the Emscripten Toolchain, DirectoryName and Root are different.
            public override NPath Root => TopLevelRoot.Combine($"{DirectoryName}/builds");
        }

        /// <summary>
        /// Fixed Linux FastComp folder, returned by EmscriptenFastCompCurrent on Linux hosts.
        /// </summary>
        public class EmscriptenFastCompLinuxDependenciesToolChain : BaseDependenciesToolChain
        {
            public override string DirectoryName => "emscripten-il2cpp-linux-x64/EmscriptenFastComp_Linux";

            // In the case of the Emscripten Toolchain, DirectoryName and Root are different.
            public override NPath Root => TopLevelRoot.Combine($"{DirectoryName}/builds");
        }

        /// <summary>
        /// Fixed Mac FastComp folder, returned by EmscriptenFastCompCurrent on OSX hosts.
        /// </summary>
        public class EmscriptenFastCompMacDependenciesToolChain : BaseDependenciesToolChain
        {
            public override string DirectoryName => "emscripten-il2cpp-mac-x64/EmscriptenFastComp_Mac";

            // In the case of the Emscripten Toolchain, DirectoryName and Root are different.
            public override NPath Root => TopLevelRoot.Combine($"{DirectoryName}/builds");
        }

        /// <summary>
        /// Fixed Windows FastComp folder, returned by EmscriptenFastCompCurrent on Windows hosts.
        /// </summary>
        public class EmscriptenFastCompWinDependenciesToolChain : BaseDependenciesToolChain
        {
            public override string DirectoryName => "emscripten-il2cpp-win-x64/EmscriptenFastComp_Win";

            // In the case of the Emscripten Toolchain, DirectoryName and Root are different.
            public override NPath Root => TopLevelRoot.Combine($"{DirectoryName}/builds");
        }

        /// <summary>
        /// Fixed Mac SDK folder, returned by EmscriptenSdkCurrent on OSX hosts.
        /// </summary>
        public class EmscriptenSdkMacDependenciesToolChain : BaseDependenciesToolChain
        {
            public override string DirectoryName => "emscripten-il2cpp-mac-x64/EmscriptenSdk_Mac";

            // In the case of the Emscripten Toolchain, DirectoryName and Root are different.
            public override NPath Root => TopLevelRoot.Combine($"{DirectoryName}/builds");
        }

        /// <summary>
        /// Fixed Windows SDK folder, returned by EmscriptenSdkCurrent on Windows hosts.
        /// </summary>
        public class EmscriptenSdkWinDependenciesToolChain : BaseDependenciesToolChain
        {
            public override string DirectoryName => "emscripten-il2cpp-win-x64/EmscriptenSdk_Win";

            // In the case of the Emscripten Toolchain, DirectoryName and Root are different.
            public override NPath Root => TopLevelRoot.Combine($"{DirectoryName}/builds");
        }

        public class LuminDependenciesToolChain : BaseDependenciesToolChain
        {
            /// <summary>
            /// Picks one archive per host from the Windows, OSX and Linux choices; unlike the
            /// default, the archives sit inside Root, e.g. on OSX
            /// &lt;deps&gt;/mlsdk/builds-osx.zip.
            /// </summary>
            public override NPath BuildsZip => PlatformUtils.Pick(WindowsZip, OSXZip, LinuxZip);
            /// <summary>
            /// Used only by ToString here, since Root and the archives are built from the mlsdk
            /// folder instead.
            /// </summary>
            public override string DirectoryName => "Lumin";
            public override NPath Root => TopLevelRoot.Combine("mlsdk");

            NPath LinuxZip => Root.Combine("builds-linux.zip");
            NPath OSXZip => Root.Combine("builds-osx.zip");
            NPath WindowsZip => Root.Combine("builds-win.zip");
        }

        /// <summary>
        /// Adds the path of the node executable, which each per-host subclass resolves inside its
        /// own folder.
        /// </summary>
        public abstract class NodeJsBaseDependenciesToolChain : BaseDependenciesToolChain
        {
            public abstract NPath NodeExecutable { get; }

            protected NodeJsBaseDependenciesToolChain() : base()
            {
            }
        }

        public class NodeJsWinDependenciesToolChain : NodeJsBaseDependenciesToolChain
        {
            public override string DirectoryName => "node-win-x64";

            /// <summary>
            /// On Windows, node.exe sits directly in the toolchain folder, while the Mac and Linux
            /// builds keep node under bin.
            /// </summary>
            public override NPath NodeExecutable => TopLevelRoot.Combine($"{DirectoryName}/node.exe");
        }

        public class NodeJsOsxDependenciesToolChain : NodeJsBaseDependenciesToolChain
        {
            public override string DirectoryName => "node-mac-x64";

            public override NPath NodeExecutable => TopLevelRoot.Combine($"{DirectoryName}/bin/node");
        }

        public class NodeJsLinuxDependenciesToolChain : NodeJsBaseDependenciesToolChain
        {
            public override string DirectoryName => "node-linux-x64";

            public override NPath NodeExecutable => TopLevelRoot.Combine($"{DirectoryName}/bin/node");
        }

        public abstract class FirefoxBaseDependenciesToolChain : BaseDependenciesToolChain
        {
            public abstract NPath FirefoxExecutable { get; }

            protected FirefoxBaseDependenciesToolChain() : base()
            {
            }
        }

        public class FirefoxWinDependenciesToolChain : FirefoxBaseDependenciesToolChain
        {
            public override string DirectoryName => "firefox-win-x64";

            /// <summary>
            /// Only a Windows Firefox build is provided; FirefoxCurrent throws on every other host.
            /// </summary>
            public override NPath FirefoxExecutable => TopLevelRoot.Combine($"{DirectoryName}/firefox.exe");
        }

        public class BjmDependenciesToolChain : BaseDependenciesToolChain
        {
            public override string DirectoryName => "Bjm";
            /// <summary>
            /// Root is the Bjm folder itself rather than the shared builds folder.
            /// </summary>
            public override NPath Root => TopLevelRoot.Combine(DirectoryName);
        }

        /// <summary>
        /// Singletons created once when the class is initialized; since equality is by type, a
        /// freshly built instance compares equal to the matching field here.
        /// </summary>
        public static readonly OSXDependenciesToolChain OSX = new OSXDependenciesToolChain();
        public static readonly WindowsDependenciesToolChain Windows = new WindowsDependenciesToolChain();
        public static readonly WindowsGamesSDKDependenciesToolChain WindowsGamesSDK = new WindowsGamesSDKDependenciesToolChain();
        public static readonly iOSDependenciesToolChain iOS = new iOSDependenciesToolChain();
        public static readonly AndroidDependenciesToolChain Android = new AndroidDependenciesToolChain();
        public static readonly LinuxDependenciesToolChain Linux = new LinuxDependenciesToolChain();
        public static readonly EmscriptenDependenciesToolChain Emscripten = new EmscriptenDependenciesToolChain();
        public static readonly EmscriptenFastCompLinuxDependenciesToolChain EmscriptenFastCompLinux = new EmscriptenFastCompLinuxDependenciesToolChain();
        public static readonly EmscriptenFastCompMacDependenciesToolChain EmscriptenFastCompMac = new EmscriptenFastCompMacDependenciesToolChain();
        public static readonly EmscriptenFastCompWinDependenciesToolChain EmscriptenFastCompWin = new EmscriptenFastCompWinDependenciesToolChain();
        public static readonly EmscriptenSdkMacDependenciesToolChain EmscriptenSdkMac = new EmscriptenSdkMacDependenciesToolChain();
        public static readonly EmscriptenSdkWinDependenciesToolChain EmscriptenSdkWin = new EmscriptenSdkWinDependenciesToolChain();
        public static readonly LuminDependenciesToolChain Lumin = new LuminDependenciesToolChain();
        public static readonly NodeJsWinDependenciesToolChain NodeJsWin = new NodeJsWinDependenciesToolChain();
        public static readonly NodeJsOsxDependenciesToolChain NodeJsOsx = new NodeJsOsxDependenciesToolChain();
        public static readonly NodeJsLinuxDependenciesToolChain NodeJsLinux = new NodeJsLinuxDependenciesToolChain();
        public static readonly FirefoxWinDependenciesToolChain FirefoxWin = new FirefoxWinDependenciesToolChain();
        public static readonly BjmDependenciesToolChain Bjm = new BjmDependenciesToolChain();

        /// <summary>
        /// Checks Windows, then OSX, then Linux; any other host gets NotSupportedException.
        /// </summary>
        public static BaseDependenciesToolChain EmscriptenFastCompCurrent
        {
            get
            {
                if (PlatformUtils.IsWindows()) return EmscriptenFastCompWin;
                if (PlatformUtils.IsOSX()) return EmscriptenFastCompMac;
                if (PlatformUtils.IsLinux()) return EmscriptenFastCompLinux;
                throw new NotSupportedException("Unknown or unsupported OS for Emscripten");
            }
        }

        /// <summary>
        /// Linux maps to the general Emscripten toolchain, whose folder on Linux resolves to
        /// emscripten-il2cpp-linux-x64/Emscripten; other unknown hosts throw.
        /// </summary>
        public static BaseDependenciesToolChain EmscriptenSdkCurrent
        {
            get
            {
                if (PlatformUtils.IsWindows()) return EmscriptenSdkWin;
                if (PlatformUtils.IsOSX()) return EmscriptenSdkMac;
                if (PlatformUtils.IsLinux()) return Emscripten;
                throw new NotSupportedException("Unknown or unsupported OS for Emscripten SDK");
            }
        }

        /// <summary>
        /// Same host order as the Emscripten selectors: Windows, then OSX, then Linux, else
        /// NotSupportedException.
        /// </summary>
        public static NodeJsBaseDependenciesToolChain NodeJsCurrent
        {
            get
            {
                if (PlatformUtils.IsWindows()) return NodeJsWin;
                if (PlatformUtils.IsOSX()) return NodeJsOsx;
                if (PlatformUtils.IsLinux()) return NodeJsLinux;
                throw new NotSupportedException("Unknown or unsupported OS for NodeJS");
            }
        }

        /// <summary>
        /// Windows is the only supported host; every other OS gets NotSupportedException.
        /// </summary>
        public static FirefoxBaseDependenciesToolChain FirefoxCurrent
        {
            get
            {
                if (PlatformUtils.IsWindows()) return FirefoxWin;
                throw new NotSupportedException("Unknown or unsupported OS for Firefox");
            }
        }
    }
}
