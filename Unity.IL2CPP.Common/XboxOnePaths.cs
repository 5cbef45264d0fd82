/*
 * Chooses the XboxOne plugin project file: inside the engine source tree when it is found,
 * otherwise under the IL2CPP root's external folder.
 */
using NiceIO;
using Unity.IL2CPP.Common;

namespace Unity.IL2CPP.Common
{
    public static class XboxOnePaths
    {
        public static NPath PluginProjectPath
        {
            get
            {
                if (!UnitySourceCode.Available)
                    return CommonPaths.Il2CppRoot.Combine("external/xboxone/plugin/il2cpp-xboxone.csproj");

                return UnitySourceCode.Paths.UnityRoot.Combine("PlatformDependent/XboxOne/Tools/il2cpp/plugin/il2cpp-xboxone.csproj");
            }
        }
    }
}
