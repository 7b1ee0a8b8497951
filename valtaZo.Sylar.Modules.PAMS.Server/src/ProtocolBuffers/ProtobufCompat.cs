// The older generated files use two Google.Protobuf names of protoc 3.0.0-beta2 that later versions renamed
// (GeneratedCodeInfo -> GeneratedClrTypeInfo, Preconditions -> ProtoPreconditions); these map them onto 3.36.
namespace Google.Protobuf.Reflection
{
	internal sealed class GeneratedCodeInfo
	{
		internal readonly GeneratedClrTypeInfo Info;
		static GeneratedClrTypeInfo[] M(GeneratedCodeInfo[] a) => a == null ? null : System.Array.ConvertAll(a, x => x?.Info);
		public GeneratedCodeInfo(System.Type t, MessageParser p, string[] props, string[] oneofs, System.Type[] enums, GeneratedCodeInfo[] nested) => Info = new GeneratedClrTypeInfo(t, p, props, oneofs, enums, M(nested));
		public GeneratedCodeInfo(System.Type[] enums, GeneratedCodeInfo[] types) => Info = new GeneratedClrTypeInfo(enums, M(types));
		public static implicit operator GeneratedClrTypeInfo(GeneratedCodeInfo g) => g?.Info;
	}
}

namespace Google.Protobuf
{
	internal static class Preconditions
	{
		public static T CheckNotNull<T>(T v, string n) where T : class => ProtoPreconditions.CheckNotNull(v, n);
	}
}
