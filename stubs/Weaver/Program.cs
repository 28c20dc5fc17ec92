// Stand-in for Photon Fusion's IL weaver: each [Rpc] method starts with `if (!Fusion.RpcRuntime.Invoke(this, "Name", new object[]{args})) return;`
// and each [Networked, Capacity(n)] string setter clamps its value; the assembly is marked so a second pass does nothing.
using System;
using System.IO;
using System.Linq;
using Mono.Cecil;
using Mono.Cecil.Cil;
using Mono.Cecil.Rocks;

static class Program
{
    const string Mark = "Fusion.Weaved";

    static int Main(string[] args)
    {
        if (args.Length < 1) { Console.Error.WriteLine("usage: Weaver <assembly.dll> [reference dirs...]"); return 2; }
        string path = Path.GetFullPath(args[0]);
        try { return Weave(path, args.Skip(1).ToArray()); }
        catch (Exception e) { Console.Error.WriteLine($"{path}: error FW0001: weaving failed: {e}"); return 1; }
    }

    static int Weave(string path, string[] refDirs)
    {
        var resolver = new DefaultAssemblyResolver();
        resolver.AddSearchDirectory(Path.GetDirectoryName(path));
        foreach (var d in refDirs.Where(Directory.Exists)) resolver.AddSearchDirectory(d);
        string pdb = Path.ChangeExtension(path, ".pdb");
        bool symbols = File.Exists(pdb);
        var rp = new ReaderParameters { AssemblyResolver = resolver, ReadSymbols = symbols, InMemory = true, ReadWrite = false };
        AssemblyDefinition asm;
        try { asm = AssemblyDefinition.ReadAssembly(path, rp); }
        catch (Exception) when (symbols) { symbols = false; rp.ReadSymbols = false; asm = AssemblyDefinition.ReadAssembly(path, rp); }
        using (asm)
        {
            var module = asm.MainModule;
            if (asm.CustomAttributes.Any(a => a.AttributeType.FullName == "System.Reflection.AssemblyMetadataAttribute"
                && a.ConstructorArguments.Count == 2 && (string)a.ConstructorArguments[0].Value == Mark))
            {
                Console.WriteLine($"Weaver: {Path.GetFileName(path)} is already woven.");
                return 0;
            }
            int rpcs = 0, setters = 0;
            foreach (var type in module.GetTypes().ToArray())
            {
                foreach (var method in type.Methods.Where(m => m.HasBody && Attr(m, "Fusion.RpcAttribute") != null).ToArray())
                {
                    // This stub leaves static RPCs as they are and prints a warning; Fusion's
                    // weaver also weaves static RPCs, which take the NetworkRunner as their first
                    // parameter.
                    if (method.IsStatic || method.ReturnType.MetadataType != MetadataType.Void || method.Parameters.Any(p => p.ParameterType.IsByReference))
                    {
                        Console.Error.WriteLine($"{path}: warning FW0002: RPC {type.FullName}.{method.Name} is static, returns a value or has ref parameters; not woven.");
                        continue;
                    }
                    WeaveRpc(module, method, Attr(method, "Fusion.RpcAttribute").AttributeType.Scope);
                    rpcs++;
                }
                foreach (var prop in type.Properties)
                {
                    var cap = Attr(prop, "Fusion.CapacityAttribute");
                    if (cap == null || Attr(prop, "Fusion.NetworkedAttribute") == null || prop.PropertyType.MetadataType != MetadataType.String
                        || prop.SetMethod == null || !prop.SetMethod.HasBody || prop.SetMethod.IsStatic) continue;
                    // Fusion's weaver replaces a [Networked] property's accessors with reads and
                    // writes of networked state; this stub keeps the setter body and only clamps
                    // the string ahead of it.
                    WeaveCapacity(module, prop.SetMethod, (int)cap.ConstructorArguments[0].Value, cap.AttributeType.Scope);
                    setters++;
                }
            }
            var metaType = new TypeReference("System.Reflection", "AssemblyMetadataAttribute", module, module.TypeSystem.CoreLibrary);
            var ctor = new MethodReference(".ctor", module.TypeSystem.Void, metaType) { HasThis = true };
            ctor.Parameters.Add(new ParameterDefinition(module.TypeSystem.String));
            ctor.Parameters.Add(new ParameterDefinition(module.TypeSystem.String));
            var mark = new CustomAttribute(module.ImportReference(ctor));
            mark.ConstructorArguments.Add(new CustomAttributeArgument(module.TypeSystem.String, Mark));
            mark.ConstructorArguments.Add(new CustomAttributeArgument(module.TypeSystem.String, $"{rpcs} rpcs, {setters} setters"));
            asm.CustomAttributes.Add(mark);
            asm.Write(path, new WriterParameters { WriteSymbols = symbols });
            Console.WriteLine($"Weaver: {Path.GetFileName(path)}: {rpcs} RPC methods, {setters} capacity setters woven.");
        }
        return 0;
    }

    static CustomAttribute Attr(ICustomAttributeProvider p, string fullName) =>
        p.CustomAttributes.FirstOrDefault(a => a.AttributeType.FullName == fullName);

    static void WeaveRpc(ModuleDefinition module, MethodDefinition method, IMetadataScope fusion)
    {
        var runtime = new TypeReference("Fusion", "RpcRuntime", module, fusion);
        var behaviour = new TypeReference("Fusion", "NetworkBehaviour", module, fusion);
        var invoke = new MethodReference("Invoke", module.TypeSystem.Boolean, runtime);
        invoke.Parameters.Add(new ParameterDefinition(behaviour));
        invoke.Parameters.Add(new ParameterDefinition(module.TypeSystem.String));
        invoke.Parameters.Add(new ParameterDefinition(new ArrayType(module.TypeSystem.Object)));

        var body = method.Body;
        body.SimplifyMacros();
        var il = body.GetILProcessor();
        var first = body.Instructions[0];
        var code = new System.Collections.Generic.List<Instruction>
        {
            il.Create(OpCodes.Ldarg, body.ThisParameter),
            il.Create(OpCodes.Ldstr, method.Name),
            il.Create(OpCodes.Ldc_I4, method.Parameters.Count),
            il.Create(OpCodes.Newarr, module.TypeSystem.Object),
        };
        for (int i = 0; i < method.Parameters.Count; i++)
        {
            var p = method.Parameters[i];
            code.Add(il.Create(OpCodes.Dup));
            code.Add(il.Create(OpCodes.Ldc_I4, i));
            code.Add(il.Create(OpCodes.Ldarg, p));
            if (p.ParameterType.IsValueType || p.ParameterType.IsGenericParameter) code.Add(il.Create(OpCodes.Box, p.ParameterType));
            code.Add(il.Create(OpCodes.Stelem_Ref));
        }
        code.Add(il.Create(OpCodes.Call, invoke));
        code.Add(il.Create(OpCodes.Brtrue, first));
        code.Add(il.Create(OpCodes.Ret));
        foreach (var ins in code) il.InsertBefore(first, ins);
        body.OptimizeMacros();
    }

    static void WeaveCapacity(ModuleDefinition module, MethodDefinition setter, int capacity, IMetadataScope fusion)
    {
        var clamp = new MethodReference("ClampCapacity", module.TypeSystem.String, new TypeReference("Fusion", "RpcRuntime", module, fusion));
        clamp.Parameters.Add(new ParameterDefinition(module.TypeSystem.String));
        clamp.Parameters.Add(new ParameterDefinition(module.TypeSystem.Int32));
        var body = setter.Body;
        body.SimplifyMacros();
        var il = body.GetILProcessor();
        var first = body.Instructions[0];
        var value = setter.Parameters[setter.Parameters.Count - 1];
        foreach (var ins in new[] { il.Create(OpCodes.Ldarg, value), il.Create(OpCodes.Ldc_I4, capacity), il.Create(OpCodes.Call, clamp), il.Create(OpCodes.Starg, value) })
            il.InsertBefore(first, ins);
        body.OptimizeMacros();
    }
}
