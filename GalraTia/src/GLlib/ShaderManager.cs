using System;
using System.Collections.Generic;
using System.Linq;

using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;

namespace GLlib
{
    /// <summary>
    /// Shader Manager class
    /// </summary>
    public class ShaderManager
    {
        private static ShaderManager _instance;
        public static ShaderManager Instance
        {
            // Created on first access with no locking. Creating it makes no GL calls, but
            // InitializeStockShaders must run on the thread that owns the context.
            get { return _instance ?? (_instance = new ShaderManager()); }
        }
        /// <summary>
        /// Private so that Instance is the only way to reach the shared shader table.
        /// </summary>
        private ShaderManager() {}

        /// <summary>
        /// Maps each stock shader to its linked program handle. The value is 0 if linking failed.
        /// </summary>
        private Dictionary<StockShader, int> _shaders = new Dictionary<StockShader, int>();
        /// <summary>
        /// Initializes the stock shaders. This needs to be called after the window
        /// has been created and OpenGL is active (i.e. a context from OpenTK has been created).
        /// </summary>
        public void InitializeStockShaders()
        {
            // Load simple "flat" shader that just draw geometry with a single color
            _shaders[StockShader.GLT_SHADER_IDENTITY] = LoadShader(szIdentityShaderVP, szIdentityShaderFP, ShaderAttribute.AttributeVertex, "vVertex");

            // Every program binds vVertex to location 0 and vNormal to location 2, matching
            // ShaderAttribute. A vertex array set up once with those indices then works with any
            // of these shaders.
            _shaders[StockShader.GLT_SHADER_FLAT] = LoadShader(szFlatShaderVP, szFlatShaderFP, ShaderAttribute.AttributeVertex, "vVertex");
            // Needs no normal attribute. Only vVertex feeds this program.
            _shaders[StockShader.GLT_SHADER_COLORTAG_FLAT] = LoadShader(szColorTagFlatShaderVP, szColorTagFlatShaderFP, ShaderAttribute.AttributeVertex, "vVertex");
            // This program reads normals, so it also binds vNormal to AttributeNormal (location
            // 2).
            _shaders[StockShader.GLT_SHADER_POINT_LIGHT_DIFF] = LoadShader(szPointLightDiffVP, szPointLightDiffFP, ShaderAttribute.AttributeVertex, "vVertex", ShaderAttribute.AttributeNormal, "vNormal");

        }

        /// <summary>
        /// Compiles and links one program from vertex source vp and fragment source fp. Returns the
        /// program handle, or 0 if linking fails.
        /// </summary>
        private int LoadShader(string vp, string fp, params object[] args)
        {
            // Create shader objects
            int vertexShader = GL.CreateShader(ShaderType.VertexShader);
            int fragmentShader = GL.CreateShader(ShaderType.FragmentShader);

            // Load them. Desktop GLSL takes the sources' precision qualifiers from version 1.30 on;
            // without a version line Mesa refuses them.
            GL.ShaderSource(vertexShader, "#version 130\n" + vp);
            GL.ShaderSource(fragmentShader, "#version 130\n" + fp);

            // Compile them
            GL.CompileShader(vertexShader);
            GL.CompileShader(fragmentShader);

            // Create program object
            int program = GL.CreateProgram();

            // Attach them
            GL.AttachShader(program, vertexShader);
            // Both shaders must be attached before linking. Attribute binding may come before or
            // after attaching, as long as it precedes the link.
            GL.AttachShader(program, fragmentShader);

            // Deal with attributes
            for (int i = 0; i < args.Length; i += 2)
            {
                // Arguments come in (ShaderAttribute, name) pairs, so an odd count runs past the
                // end of args. The enum is unboxed straight to its int location. Bindings only
                // take effect at the next link, so they must come before LinkProgram.
                GL.BindAttribLocation(program, (int)args[i], (string)args[i + 1]);
            }

            // Link the program
            GL.LinkProgram(program);

            // Delete these, the program has them now
            GL.DeleteShader(vertexShader);
            // Deleting after attaching only marks the shader objects. GL frees them once the
            // program is deleted, so the linked program stays usable.
            GL.DeleteShader(fragmentShader);

            // Check status. If some error, delete program and return 0.
            int status;
            GL.GetProgram(program, GetProgramParameterName.LinkStatus, out status);
            // Compile status is never queried, so a compile error in either source shows up only
            // here, as a failed link.
            if ((status == 0))
            {
                GL.DeleteProgram(program);
                // GL never hands out 0 as a program name, so 0 works as the failure value. The
                // caller stores it, and UseProgram(0) later binds no program at all.
                return 0;
            }

            // Otherwise, all is well
            return program;
        }

        /// <summary>
        /// Called to activate a stock shader. Returns the shader program handle. Stock shader uniforms
        /// are passed in variable arguments, so make sure you match up the uniforms with the values.
        /// </summary>
        /// <param name="shader">The <see cref="StockShader"/> to set.</param>
        /// <param name="args">Required to pass the uniforms for each shader</param>
        /// <returns></returns>
        public int UseStockShader(StockShader shader, params object[] args)
        {
            // GL.Uniform* calls write to the program currently in use, so this must come before
            // every uniform below. The dictionary indexer throws KeyNotFoundException for any
            // shader InitializeStockShaders did not store.
            GL.UseProgram(_shaders[shader]);

            // If there are arguments, this must be uniform stuff
            switch (shader)
            {
                case StockShader.GLT_SHADER_IDENTITY:
                    // args[0] must be a boxed System.Drawing.Color. Unboxing needs the exact type,
                    // so passing a Color4 throws InvalidCastException. The cast to Color4 scales
                    // each byte channel to 0..1, e.g. 255 becomes 1.0 and 128 about 0.502.
                    GL.Uniform4(GL.GetUniformLocation(_shaders[shader], "vColor"), (Color4)(System.Drawing.Color)args[0]);
                    break;

                case StockShader.GLT_SHADER_FLAT:
                    {
                        // First parameter is the generated matrix
                        int mvpLocation = GL.GetUniformLocation(_shaders[shader], "mvpMatrix");
                        // Must be a boxed Matrix4. A Matrix4d or other type throws on unboxing.
                        // The local copy is needed because UniformMatrix4 takes the matrix by ref.
                        Matrix4 mvpMatrix = (Matrix4)args[0];
                        GL.UniformMatrix4(mvpLocation, false, ref mvpMatrix);

                        // Second parameter is the color
                        GL.Uniform4(GL.GetUniformLocation(_shaders[shader], "vColor"), (Color4)(System.Drawing.Color)args[1]);
                    }
                    break;

                case StockShader.GLT_SHADER_COLORTAG_FLAT:
                    {
                        // First parameter is the model view matrix
                        int mvLocation = GL.GetUniformLocation(_shaders[shader], "mvMatrix");
                        // The shader multiplies pMatrix * mvMatrix itself, so pass model-view and
                        // projection separately, not their product.
                        Matrix4 mvMatrix = (Matrix4)args[0];
                        GL.UniformMatrix4(mvLocation, false, ref mvMatrix);
                        // Second parameter is the projection matrix
                        int pLocation = GL.GetUniformLocation(_shaders[shader], "pMatrix");
                        // Second argument, in the same boxed Matrix4 form as the first.
                        Matrix4 pMatrix = (Matrix4)args[1];
                        GL.UniformMatrix4(pLocation, false, ref pMatrix);


                        // Third parameter is the color
                        GL.Uniform4(GL.GetUniformLocation(_shaders[shader], "vColor"), (Color4)(System.Drawing.Color)args[2]);
                    }
                    break;

                case StockShader.GLT_SHADER_TEXTURE_POINT_LIGHT_DIFF:
                    {
                        // First parameter is the model view matrix
                        int mvLocation = GL.GetUniformLocation(_shaders[shader], "mvMatrix");
                        Matrix4 mvMatrix = (Matrix4)args[0];
                        GL.UniformMatrix4(mvLocation, false, ref mvMatrix);
                        // Second parameter is the projection matrix
                        int pLocation = GL.GetUniformLocation(_shaders[shader], "pMatrix");
                        Matrix4 pMatrix = (Matrix4)args[1];
                        GL.UniformMatrix4(pLocation, false, ref pMatrix);
                        // Third parameter is the light position
                        int lightLocation = GL.GetUniformLocation(_shaders[shader], "vLightPos");
                        // Must be a boxed Vector3, not a Vector4 or a float array.
                        Vector3 lightPos = (Vector3)args[2];
                        GL.Uniform3(lightLocation, ref lightPos);
                        // Fourth parameter is the base color
                        int colorLocation = GL.GetUniformLocation(_shaders[shader], "vColor");
                        System.Drawing.Color color = (System.Drawing.Color)args[3];
                        GL.Uniform4(colorLocation, (Color4)color);
                        // Fifth paramater is the texture unit
                        int textureLocation = GL.GetUniformLocation(_shaders[shader], "textureUnit0");
                        // This is the unit index, e.g. 0 for TextureUnit.Texture0, not a texture
                        // handle or the TextureUnit enum value.
                        int textureUnit = (int)args[4];
                        GL.Uniform1(textureLocation, textureUnit);
                    }
                    break;

                case StockShader.GLT_SHADER_POINT_LIGHT_DIFF:
                    {
                        // First parameter is the model view matrix
                        int mvLocation = GL.GetUniformLocation(_shaders[shader], "mvMatrix");
                        // The shader builds its normal matrix from the normalized first three
                        // columns of this matrix. Lighting stays correct under rotation,
                        // translation and uniform scale, but non-uniform scale skews the normals.
                        Matrix4 mvMatrix = (Matrix4)args[0];
                        GL.UniformMatrix4(mvLocation, false, ref mvMatrix);
                        // Second parameter is the projection matrix
                        int pLocation = GL.GetUniformLocation(_shaders[shader], "pMatrix");
                        Matrix4 pMatrix = (Matrix4)args[1];
                        GL.UniformMatrix4(pLocation, false, ref pMatrix);
                        // Third parameter is the light position
                        int lightLocation = GL.GetUniformLocation(_shaders[shader], "vLightPos");
                        // The shader subtracts the eye-space vertex position (mvMatrix * vVertex)
                        // from this value, so the light must be given in eye coordinates. Facing
                        // the light gives a dot of 1 and full color; at 60 degrees the color is
                        // halved; facing away clamps to black with alpha kept.
                        Vector3 lightPos = (Vector3)args[2];
                        GL.Uniform3(lightLocation, ref lightPos);
                        // Fourth parameter is the base color
                        int colorLocation = GL.GetUniformLocation(_shaders[shader], "vColor");
                        System.Drawing.Color color = (System.Drawing.Color)args[3];
                        GL.Uniform4(colorLocation, (Color4)color);
                    }
                    break;

                case StockShader.GLT_SHADER_TEXTURE_REPLACE:
                // Both texture-replace variants share one argument order: model-view matrix, then
                // texture unit.
                case StockShader.GLT_SHADER_TEXTURE_RECT_REPLACE:
                    {
                        // First parameter is the model view matrix
                        int mvLocation = GL.GetUniformLocation(_shaders[shader], "mvMatrix");
                        Matrix4 mvMatrix = (Matrix4)args[0];
                        GL.UniformMatrix4(mvLocation, false, ref mvMatrix);
                        // Second parameter is the texture unit
                        int textureLocation = GL.GetUniformLocation(_shaders[shader], "textureUnit0");
                        int textureUnit = (int)args[1];
                        GL.Uniform1(textureLocation, textureUnit);
                    }
                    break;

                case StockShader.GLT_SHADER_TEXTURE_MODULATE:
                    {
                        // First parameter is the model view matrix
                        int mvLocation = GL.GetUniformLocation(_shaders[shader], "mvMatrix");
                        Matrix4 mvMatrix = (Matrix4)args[0];
                        GL.UniformMatrix4(mvLocation, false, ref mvMatrix);
                        // Second parameter is the color
                        int colorLocation = GL.GetUniformLocation(_shaders[shader], "vColor");
                        System.Drawing.Color color = (System.Drawing.Color)args[1];
                        GL.Uniform4(colorLocation, (Color4)color);
                        // Third parameter is the texture unit
                        int textureLocation = GL.GetUniformLocation(_shaders[shader], "textureUnit0");
                        int textureUnit = (int)args[2];
                        GL.Uniform1(textureLocation, textureUnit);
                    }
                    break;

                case StockShader.GLT_SHADER_DEFAULT_LIGHT:
                    {
                        // First parameter is the model view matrix
                        int mvLocation = GL.GetUniformLocation(_shaders[shader], "mvMatrix");
                        Matrix4 mvMatrix = (Matrix4)args[0];
                        GL.UniformMatrix4(mvLocation, false, ref mvMatrix);
                        // Second parameter is the projection matrix
                        int pLocation = GL.GetUniformLocation(_shaders[shader], "pMatrix");
                        Matrix4 pMatrix = (Matrix4)args[1];
                        GL.UniformMatrix4(pLocation, false, ref pMatrix);
                        // Third parameter is the color
                        int colorLocation = GL.GetUniformLocation(_shaders[shader], "vColor");
                        System.Drawing.Color color = (System.Drawing.Color)args[2];
                        GL.Uniform4(colorLocation, (Color4)color);
                    }
                    break;

                // Only one argument, the model-view matrix, is read here.
                case StockShader.GLT_SHADER_SHADED:
                    {
                        // First parameter is the model view matrix
                        int mvLocation = GL.GetUniformLocation(_shaders[shader], "mvMatrix");
                        Matrix4 mvMatrix = (Matrix4)args[0];
                        GL.UniformMatrix4(mvLocation, false, ref mvMatrix);
                    }
                    break;

            }

            // Same handle that was made current above. It is 0 if the program failed to link.
            return _shaders[shader];
        }
        // Canned vertex shaders..just pass through the vertex, for when you want to draw raw geometry
        static string szIdentityShaderVP = "attribute vec4 vVertex;\r\n" +
			"\t\t\tvoid main(void) \r\n" +
			"\t\t\t{ \r\n" +
            "                gl_Position = vVertex; \r\n" +
			"\t\t\t}";

        /// <summary>
        /// Same uniform name vColor as the other flat fragment shaders, so one color argument
        /// serves them all.
        /// </summary>
        static string szIdentityShaderFP = "precision mediump float;\r\n" +
			"\t\t\tuniform vec4 vColor;\r\n" +
			"\t\t\tvoid main(void) \r\n" +
			"\t\t\t{ \r\n" +
            "                gl_FragColor = vColor;\r\n" +
			"\t\t\t}";
        // Canned transform only shader, usually used to draw with GLT_SHADER_DEFAULT_LIGHT
        static string szFlatShaderVP = "uniform mat4 mvpMatrix;\r\n" +
			"\t\t\tattribute vec4 vVertex;\r\n" +
			"\t\t\tvoid main(void) \r\n" +
			"\t\t\t{ \r\n" +
            "                gl_Position = mvpMatrix * vVertex; \r\n" +
			"\t\t\t}";
        // Same as GLT_SHADER_IDENTITY
        static string szFlatShaderFP = "precision mediump float;\r\n" +
			"            uniform vec4 vColor;\r\n" +
			"\t\t\tvoid main(void) \r\n" +
			"\t\t\t{ \r\n" +
            "                gl_FragColor = vColor; \r\n" +
			"\t\t\t}";
        // Canned transform only shader with color argument, usually used to draw with GLT_SHADER_COLORTAG_FLAT
        static string szColorTagFlatShaderVP = "uniform mat4 mvMatrix;\r\n" +
			"\t\t\tuniform mat4 pMatrix;\r\n" +
			"\t\t\tattribute vec4 vVertex;\r\n" +
			"\t\t\tvoid main(void) \r\n" +
			"\t\t\t{ \r\n" +
            "                mat4 mvpMatrix;\r\n" +
			"\t\t\t    mvpMatrix = pMatrix * mvMatrix;\r\n" +
			"\t\t\t    gl_Position = mvpMatrix * vVertex; \r\n" +
			"\t\t\t}";
        // Same as GLT_SHADER_IDENTITY
        static string szColorTagFlatShaderFP = "precision mediump float;\r\n" +
			"            uniform vec4 vColor;\r\n" +
			"\t\t\tvoid main(void) \r\n" +
			"\t\t\t{ \r\n" +
            "                gl_FragColor = vColor; \r\n" +
			"\t\t\t}";
        // Point light, diffuse lighting only
        static string szPointLightDiffVP = "uniform mat4 mvMatrix;\r\n" +
			"\t\t\tuniform mat4 pMatrix;\r\n" +
			"\t\t\tuniform vec3 vLightPos;\r\n" +
			"\t\t\tuniform vec4 vColor;\r\n" +
			"\t\t\tattribute vec4 vVertex;\r\n" +
			"\t\t\tattribute vec3 vNormal;\r\n" +
			"\t\t\tvarying vec4 vFragColor;\r\n" +
			"\t\t\t\r\n" +
            "            void main(void) { \r\n" +
			"\t\t\t    mat3 mNormalMatrix;\r\n" +
			"\t\t\t    mNormalMatrix[0] = normalize(mvMatrix[0].xyz);\r\n" +
			"\t\t\t    mNormalMatrix[1] = normalize(mvMatrix[1].xyz);\r\n" +
			"\t\t\t    mNormalMatrix[2] = normalize(mvMatrix[2].xyz);\r\n" +
			"\t\t\t    vec3 vNorm = normalize(mNormalMatrix * vNormal);\r\n" +
			"\t\t\t    vec4 ecPosition;\r\n" +
			"\t\t\t    vec3 ecPosition3;\r\n" +
			"\t\t\t    ecPosition = mvMatrix * vVertex;\r\n" +
			"\t\t\t    ecPosition3 = ecPosition.xyz /ecPosition.w;\r\n" +
			"\t\t\t    vec3 vLightDir = normalize(vLightPos - ecPosition3);\r\n" +
			"\t\t\t    float fDot = max(0.0, dot(vNorm, vLightDir)); \r\n" +
			"\t\t\t    vFragColor.rgb = vColor.rgb * fDot;\r\n" +
			"\t\t\t    vFragColor.a = vColor.a;\r\n" +
			"\t\t\t    mat4 mvpMatrix;\r\n" +
			"\t\t\t    mvpMatrix = pMatrix * mvMatrix;\r\n" +
			"\t\t\t    gl_Position = mvpMatrix * vVertex; \r\n" +
			"\t\t\t}";

        /// <summary>
        /// Lighting is computed once per vertex and interpolated through vFragColor. That name must
        /// match the varying declared in szPointLightDiffVP or the link fails.
        /// </summary>
        static string szPointLightDiffFP = "precision mediump float;\r\n" +
			"\t\t\tvarying vec4 vFragColor; \r\n" +
			"\t\t\tvoid main(void) { \r\n" +
			"\t\t\tgl_FragColor = vFragColor; \r\n" +
			"\t\t\t}";

        // /////////////////////////////////////////////////////////////////////////////
        // Enumerations for stock shaders.
        // These define the basic set of shaders available in this utility
        // framwork. Each uses zero or more uniforms as defined by the second argument
        // to GetUniformLocation below.
        // /////////////////////////////////////////////////////////////////////////////
        public enum StockShader
        {
            /// <summary>
            /// Simple draw geometry, no transformation, single argument color
            /// </summary>
            GLT_SHADER_IDENTITY, 
            /// <summary>
            /// No shading..just passes geometry through transform pipeline and draws it with a uniform argument color
            /// </summary>
            GLT_SHADER_FLAT,
            /// <summary>
            /// No shading..just passes geometry through transform pipeline and draws it with an attribute color
            /// </summary>
            GLT_SHADER_COLORTAG_FLAT,
            /// <summary>
            /// Ambient Light only
            /// </summary>
            GLT_SHADER_SHADED,
            /// <summary>
            /// Ambient and diffuse
            /// </summary>
            GLT_SHADER_DEFAULT_LIGHT,
            /// <summary>
            /// Point light, diffuse lighting only
            /// </summary>
            GLT_SHADER_POINT_LIGHT_DIFF,
            /// <summary>
            /// Texture, no lighting.
            /// </summary>
            GLT_SHADER_TEXTURE_REPLACE,
            /// <summary>
            /// Modulate texture with a uniform color
            /// </summary>
            GLT_SHADER_TEXTURE_MODULATE,
            /// <summary>
            /// Texture and point light diffuse lighting
            /// </summary>
            GLT_SHADER_TEXTURE_POINT_LIGHT_DIFF,
         
            /// <summary>
            /// Texture, no lighting. Single point texturing, not rectangle
            /// </summary>
            GLT_SHADER_TEXTURE_RECT_REPLACE,
            /// <summary>
            /// Last stock shader, just used as an end marker in a couple of places... you can ignore it
            /// </summary>
            GLT_SHADER_LAST


        }

        /// <summary>
        /// Shader attributes required by the stock shaders. It's a good idea to bindArray these attribute to
        /// locations for all VAO instances when you create the VAO. Makes it easy to use shaders
        /// over and over again without lots of function calls to query how they might use data differently. One
        /// caveat. Locations past AttributeTexture0 are used as an array. So AttributeTexture1..3 are also in use
        /// use and AttributeLast indicates where the next safe attribute location can be used.
        /// </summary>
        public enum ShaderAttribute
        {
            /// <summary>
            /// Glyph vertex
            /// </summary>
            AttributeVertex = 0, 
            /// <summary>
            /// Color per vertex, not commonly used
            /// </summary>
            AtrributeColor = 1, 
            /// <summary>
            /// Normal vector
            /// </summary>
            AttributeNormal = 2, 
            /// <summary>
            /// Texture coordinates.
            /// </summary>
            AttributeTexture0 = 3,
            /// <summary>
            /// Next Texture coordinates.
            /// </summary>
            AttributeTexture1,
            /// <summary>
            /// Next texture coordinates
            /// </summary>
            AttributeTexture2,
            /// <summary>
            /// Next texture coordinates
            /// </summary>
            AttributeTexture3,
            /// <summary>
            /// Last standard (predefined) attribute location. You can simply start your custom data past this.
            /// </summary>
            AttributeLast 
        }
    }
}
