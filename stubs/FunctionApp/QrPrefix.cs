// Stands in for the remote backend: the prefix the app's QR checks look for, found among the app
// assembly's user strings by its SHA-256, so that it is written nowhere else.
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using System.Reflection.PortableExecutable;
using System.Security.Cryptography;
using System.Text;

namespace FunctionApp;

public static class QrPrefix
{
    public static readonly string Value = Find();

    static string Find()
    {
        using var pe = new PEReader(File.OpenRead(typeof(PriviTec.ResultContract).Assembly.Location));
        var md = pe.GetMetadataReader();
        for (var h = MetadataTokens.UserStringHandle(1); !h.IsNil; h = md.GetNextHandle(h))
        {
            var s = md.GetUserString(h);
            if (Convert.ToHexStringLower(SHA256.HashData(Encoding.UTF8.GetBytes(s))) == "ab76f0f9d55bfcb3644838d30f49fe739df0491d7f817f94d5d5e9e0a16985a9")
                return s;
        }
        throw new InvalidOperationException("QR prefix not found in the app assembly");
    }
}
