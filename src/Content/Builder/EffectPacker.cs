using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace ContentBuilder
{
    /// <summary>
    /// Packs an effect written as GLSL into MonoGame's MGFX format (version 10, OpenGL profile),
    /// the blob that `new Effect(device, bytes)` and the content EffectReader take. No HLSL
    /// compiler is involved: the GLSL is stored as it is, behind a short generated prologue.
    ///
    /// An effect is one file, Effects/NAME.glsl. Its header (the lines before the first section)
    /// describes the effect in `//` lines:
    ///   // technique NAME             the one technique
    ///   // pass NAME                  its one pass
    ///   // param TYPE NAME            float, float2, float3, float4, float4x4 or texture;
    ///   // param TYPE NAME[COUNT]     an array (floats and vectors only)
    ///   // sampler GLSLNAME PARAM SLOT   a sampler2D bound to texture parameter PARAM on slot SLOT
    ///   // attribute GLSLNAME SEMANTIC   a vertex input, e.g. POSITION0, NORMAL0, BLENDWEIGHT3
    /// Other header lines are plain comments. Then come the sections `//-- vertex` (optional:
    /// without it the pass keeps the vertex shader already set, which is how SpriteBatch's own
    /// vertex shader serves the bloom effects) and `//-- pixel`, each the GLSL of one stage.
    ///
    /// Each stage gets its parameters by name: the prologue declares MonoGame's uniform array
    /// (vs_uniforms_vec4 / ps_uniforms_vec4) for the parameters the stage mentions and #defines
    /// each name onto its registers; an array NAME[COUNT] is read as NAME(i). The vertex stage
    /// also gets `uniform vec4 posFixup;`, the samplers and the attributes it declares.
    /// </summary>
    static class EffectPacker
    {
        class Parameter
        {
            public string Name;
            public string Type;
            public int Elements;      // 0 when not an array
            public int Index;

            // Registers (vec4s) one element takes: 4 for a matrix, 1 otherwise.
            public int ElementRegisters
            {
                get { return Type == "float4x4" ? 4 : 1; }
            }

            public int Registers
            {
                get { return ElementRegisters * Math.Max(Elements, 1); }
            }
        }

        class Sampler
        {
            public string Name;
            public string Parameter;
            public int Slot;
        }

        class VertexInput
        {
            public string Name;
            public int Usage;
            public int UsageIndex;
        }

        class Stage
        {
            public bool IsVertex;
            public string Source;
            public string Glsl;
            public List<Parameter> Constants = new List<Parameter>();
            public List<int> Offsets = new List<int>();
            public List<Sampler> Samplers = new List<Sampler>();
            public int Buffer = -1;
        }

        // VertexElementUsage numbers, by the HLSL semantic names used in the headers.
        static readonly Dictionary<string, int> usages = new Dictionary<string, int>
        {
            { "POSITION", 0 },
            { "COLOR", 1 },
            { "TEXCOORD", 2 },
            { "NORMAL", 3 },
            { "BINORMAL", 4 },
            { "TANGENT", 5 },
            { "BLENDINDICES", 6 },
            { "BLENDWEIGHT", 7 },
        };

        /// <summary>
        /// Reads src/Content/Effects/NAME.glsl and returns the MGFX blob.
        /// </summary>
        public static byte[] Pack(string effectsDirectory, string name)
        {
            string path = Path.Combine(effectsDirectory, name + ".glsl");
            string[] lines = File.ReadAllLines(path);

            string technique = null;
            string pass = "";
            List<Parameter> parameters = new List<Parameter>();
            List<Sampler> samplers = new List<Sampler>();
            List<VertexInput> attributes = new List<VertexInput>();
            List<Stage> stages = new List<Stage>();
            bool inSection = false;

            foreach (string line in lines)
            {
                string trimmed = line.Trim();
                if (trimmed.StartsWith("//--"))
                {
                    Stage stage = new Stage();
                    stage.IsVertex = trimmed.Substring(4).Trim() == "vertex";
                    stage.Source = "";
                    stages.Add(stage);
                    inSection = true;
                    continue;
                }
                if (inSection)
                {
                    stages[stages.Count - 1].Source += line + "\n";
                    continue;
                }
                if (!trimmed.StartsWith("//"))
                    continue;

                string[] words = trimmed.Substring(2).Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                    continue;
                switch (words[0])
                {
                    case "technique":
                        technique = words[1];
                        break;
                    case "pass":
                        pass = words[1];
                        break;
                    case "param":
                        Parameter parameter = new Parameter();
                        parameter.Type = words[1];
                        parameter.Name = words[2];
                        int bracket = parameter.Name.IndexOf('[');
                        if (bracket >= 0)
                        {
                            parameter.Elements = int.Parse(parameter.Name.Substring(bracket + 1).TrimEnd(']'), CultureInfo.InvariantCulture);
                            parameter.Name = parameter.Name.Substring(0, bracket);
                        }
                        parameter.Index = parameters.Count;
                        parameters.Add(parameter);
                        break;
                    case "sampler":
                        Sampler sampler = new Sampler();
                        sampler.Name = words[1];
                        sampler.Parameter = words[2];
                        sampler.Slot = int.Parse(words[3], CultureInfo.InvariantCulture);
                        samplers.Add(sampler);
                        break;
                    case "attribute":
                        VertexInput attribute = new VertexInput();
                        attribute.Name = words[1];
                        string semantic = words[2].TrimEnd('0', '1', '2', '3', '4', '5', '6', '7', '8', '9');
                        attribute.Usage = usages[semantic];
                        attribute.UsageIndex = words[2].Length > semantic.Length ? int.Parse(words[2].Substring(semantic.Length), CultureInfo.InvariantCulture) : 0;
                        attributes.Add(attribute);
                        break;
                }
            }

            // Lay out each stage's constants, in header order, one register per vector or scalar
            // element and four per matrix, and write its GLSL.
            List<Stage> buffers = new List<Stage>();
            foreach (Stage stage in stages)
            {
                string prefix = stage.IsVertex ? "vs" : "ps";
                string array = prefix + "_uniforms_vec4";
                StringBuilder prologue = new StringBuilder();
                StringBuilder defines = new StringBuilder();
                int register = 0;
                foreach (Parameter parameter in parameters)
                {
                    if (parameter.Type == "texture" || !Mentions(stage.Source, parameter.Name))
                        continue;
                    stage.Constants.Add(parameter);
                    stage.Offsets.Add(register * 16);
                    defines.Append("#define " + parameter.Name + Access(parameter, array, register) + "\n");
                    register += parameter.Registers;
                }
                if (register > 0)
                {
                    prologue.Append("uniform vec4 " + array + "[" + register + "];\n");
                    stage.Buffer = buffers.Count;
                    buffers.Add(stage);
                }
                if (stage.IsVertex)
                    prologue.Append("uniform vec4 posFixup;\n");
                prologue.Append(defines);
                foreach (Sampler sampler in samplers)
                {
                    if (Mentions(stage.Source, sampler.Name))
                    {
                        stage.Samplers.Add(sampler);
                        prologue.Append("uniform sampler2D " + sampler.Name + ";\n");
                    }
                }
                if (stage.IsVertex)
                {
                    foreach (VertexInput attribute in attributes)
                        prologue.Append("attribute vec4 " + attribute.Name + ";\n");
                }
                stage.Glsl = prologue.ToString() + "#line 1\n" + stage.Source;
            }

            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(Encoding.ASCII.GetBytes("MGFX"));
            writer.Write((byte)10);
            writer.Write((byte)0);
            writer.Write(Key(name, lines));

            writer.Write(buffers.Count);
            foreach (Stage stage in buffers)
            {
                writer.Write((stage.IsVertex ? "vs" : "ps") + "_uniforms_vec4");
                int size = 0;
                foreach (Parameter parameter in stage.Constants)
                    size += parameter.Registers * 16;
                writer.Write((short)size);
                writer.Write(stage.Constants.Count);
                for (int i = 0; i < stage.Constants.Count; i++)
                {
                    writer.Write(stage.Constants[i].Index);
                    writer.Write((ushort)stage.Offsets[i]);
                }
            }

            writer.Write(stages.Count);
            foreach (Stage stage in stages)
            {
                byte[] glsl = Encoding.ASCII.GetBytes(stage.Glsl);
                writer.Write(stage.IsVertex);
                writer.Write(glsl.Length);
                writer.Write(glsl);
                writer.Write((byte)stage.Samplers.Count);
                foreach (Sampler sampler in stage.Samplers)
                {
                    writer.Write((byte)0);                  // 2D
                    writer.Write((byte)sampler.Slot);       // texture slot
                    writer.Write((byte)sampler.Slot);       // sampler slot
                    writer.Write(false);                    // no sampler state of its own
                    writer.Write(sampler.Name);
                    writer.Write((byte)Find(parameters, sampler.Parameter).Index);
                }
                if (stage.Buffer >= 0)
                {
                    writer.Write((byte)1);
                    writer.Write((byte)stage.Buffer);
                }
                else
                {
                    writer.Write((byte)0);
                }
                if (stage.IsVertex)
                {
                    writer.Write((byte)attributes.Count);
                    foreach (VertexInput attribute in attributes)
                    {
                        writer.Write(attribute.Name);
                        writer.Write((byte)attribute.Usage);
                        writer.Write((byte)attribute.UsageIndex);
                        writer.Write((short)0);
                    }
                }
                else
                {
                    writer.Write((byte)0);
                }
            }

            writer.Write(parameters.Count);
            foreach (Parameter parameter in parameters)
            {
                WriteParameter(writer, parameter, parameter.Name, parameter.Elements);
            }

            writer.Write(1);
            writer.Write(technique);
            writer.Write(0);
            writer.Write(1);
            writer.Write(pass);
            writer.Write(0);
            writer.Write(stages.FindIndex(s => s.IsVertex));
            writer.Write(stages.FindIndex(s => !s.IsVertex));
            writer.Write(false);
            writer.Write(false);
            writer.Write(false);

            writer.Write(Encoding.ASCII.GetBytes("MGFX"));
            writer.Flush();
            return stream.ToArray();
        }

        // An array parameter is written with its elements; each element (or a plain parameter)
        // carries its initial value, all zeros.
        static void WriteParameter(BinaryWriter writer, Parameter parameter, string name, int elements)
        {
            int rows = 1;
            int columns = 1;
            byte parameterClass = 0;    // scalar
            byte parameterType = 3;     // single
            switch (parameter.Type)
            {
                case "float2": parameterClass = 1; columns = 2; break;
                case "float3": parameterClass = 1; columns = 3; break;
                case "float4": parameterClass = 1; columns = 4; break;
                case "float4x4": parameterClass = 2; rows = 4; columns = 4; break;
                case "texture": parameterClass = 3; parameterType = 7; rows = 0; columns = 0; break;
            }
            writer.Write(parameterClass);
            writer.Write(parameterType);
            writer.Write(name);
            writer.Write("");           // semantic
            writer.Write(0);            // annotations
            writer.Write((byte)rows);
            writer.Write((byte)columns);
            writer.Write(elements);
            for (int i = 0; i < elements; i++)
                WriteParameter(writer, parameter, "", 0);
            writer.Write(0);            // struct members
            if (elements == 0 && parameterType == 3)
            {
                for (int i = 0; i < rows * columns; i++)
                    writer.Write(0f);
            }
        }

        // How a stage's GLSL reads a parameter: a matrix as mat4 of its four stored columns (so
        // `position * World` is XNA's row-vector product), a vector or scalar as the leading
        // components of its register, an array element i as NAME(i).
        static string Access(Parameter parameter, string array, int register)
        {
            string swizzle = "";
            switch (parameter.Type)
            {
                case "float": swizzle = ".x"; break;
                case "float2": swizzle = ".xy"; break;
                case "float3": swizzle = ".xyz"; break;
            }
            if (parameter.Elements > 0)
                return "(i) " + array + "[" + register + " + (i)]" + swizzle;
            if (parameter.Type == "float4x4")
                return " mat4(" + array + "[" + register + "], " + array + "[" + (register + 1) + "], " + array + "[" + (register + 2) + "], " + array + "[" + (register + 3) + "])";
            return " " + array + "[" + register + "]" + swizzle;
        }

        static bool Mentions(string source, string name)
        {
            return Regex.IsMatch(source, @"\b" + Regex.Escape(name) + @"\b");
        }

        static Parameter Find(List<Parameter> parameters, string name)
        {
            return parameters.Find(p => p.Name == name);
        }

        // MonoGame caches effects by this key, so it must differ between effects: a hash (FNV-1a)
        // of the effect's name and source.
        static int Key(string name, string[] lines)
        {
            uint hash = 2166136261;
            foreach (byte b in Encoding.UTF8.GetBytes(name + "\n" + string.Join("\n", lines)))
            {
                hash ^= b;
                hash *= 16777619;
            }
            return (int)hash;
        }
    }
}
