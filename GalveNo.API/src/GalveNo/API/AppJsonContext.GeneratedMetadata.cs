/*
 * Supplies System.Text.Json metadata for a token type, three link enums and a link record, so they
 * can be serialized without reflection-based discovery. Each public type-info property looks up
 * and caches the metadata through Options, while each Create_ method builds that metadata,
 * preferring any custom converter registered in the options. ComponentTokenPropInit and
 * ComponentTokenCtorParamInit describe the token's properties and constructor for reading.
 * ComponentTokenSerializeHandler writes a token directly, passing its enum members through the
 * cached enum type infos so that converters registered for those enums still apply.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace GalveNo.API;

public partial class AppJsonContext : JsonSerializerContext
{
    /// <summary>
    /// Builds the four property descriptors for ComponentToken, in index order ComponentData,
    /// ActionKind, ComponentKind, Text. The serializer uses these for reading and for any write
    /// that does not go through the fast handler. Adding a property means growing the array and
    /// keeping the indices unique.
    /// </summary>
    private static JsonPropertyInfo[] ComponentTokenPropInit(JsonSerializerOptions options)
    {
        var properties = new JsonPropertyInfo[4];
        var info0 = new JsonPropertyInfoValues<string>()
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(BrinoVel.Model.Tokens.ComponentToken),
            Converter = null,
            Getter = static obj => ((BrinoVel.Model.Tokens.ComponentToken)obj).ComponentData,
            Setter = static (obj, value) => ((BrinoVel.Model.Tokens.ComponentToken)obj).ComponentData = value!,
            IgnoreCondition = default,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default,
            PropertyName = "ComponentData",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(BrinoVel.Model.Tokens.ComponentToken).GetProperty("ComponentData", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, typeof(string), Array.Empty<Type>(), null)
        };
        properties[0] = JsonMetadataServices.CreatePropertyInfo<string>(options, info0);
        // The two string properties are flagged as non-nullable on get and set. The serializer
        // enforces these flags only when the options ask it to respect nullable annotations. The
        // enum properties need no such flags because they are value types.
        properties[0].IsGetNullable = false;
        properties[0].IsSetNullable = false;
        var info1 = new JsonPropertyInfoValues<BrinoVel.Model.Tokens.Links.ActionKind>()
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(BrinoVel.Model.Tokens.ComponentToken),
            Converter = null,
            Getter = static obj => ((BrinoVel.Model.Tokens.ComponentToken)obj).ActionKind,
            Setter = static (obj, value) => ((BrinoVel.Model.Tokens.ComponentToken)obj).ActionKind = value!,
            IgnoreCondition = default,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default,
            PropertyName = "ActionKind",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(BrinoVel.Model.Tokens.ComponentToken).GetProperty("ActionKind", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, typeof(BrinoVel.Model.Tokens.Links.ActionKind), Array.Empty<Type>(), null)
        };
        properties[1] = JsonMetadataServices.CreatePropertyInfo<BrinoVel.Model.Tokens.Links.ActionKind>(options, info1);
        var info2 = new JsonPropertyInfoValues<BrinoVel.Model.Tokens.Links.ComponentKind>()
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(BrinoVel.Model.Tokens.ComponentToken),
            Converter = null,
            Getter = static obj => ((BrinoVel.Model.Tokens.ComponentToken)obj).ComponentKind,
            Setter = static (obj, value) => ((BrinoVel.Model.Tokens.ComponentToken)obj).ComponentKind = value!,
            IgnoreCondition = default,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default,
            PropertyName = "ComponentKind",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(BrinoVel.Model.Tokens.ComponentToken).GetProperty("ComponentKind", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, typeof(BrinoVel.Model.Tokens.Links.ComponentKind), Array.Empty<Type>(), null)
        };
        properties[2] = JsonMetadataServices.CreatePropertyInfo<BrinoVel.Model.Tokens.Links.ComponentKind>(options, info2);
        // Text is declared on AIToken, and its getter and setter cast the ComponentToken instance
        // to AIToken. This works only while ComponentToken is an AIToken.
        var info3 = new JsonPropertyInfoValues<string>()
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(BrinoVel.Model.Tokens.AIToken),
            Converter = null,
            Getter = static obj => ((BrinoVel.Model.Tokens.AIToken)obj).Text,
            Setter = static (obj, value) => ((BrinoVel.Model.Tokens.AIToken)obj).Text = value!,
            IgnoreCondition = default,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default,
            PropertyName = "Text",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(BrinoVel.Model.Tokens.AIToken).GetProperty("Text", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, typeof(string), Array.Empty<Type>(), null)
        };
        properties[3] = JsonMetadataServices.CreatePropertyInfo<string>(options, info3);
        properties[3].IsGetNullable = false;
        properties[3].IsSetNullable = false;
        return properties;
    }
    /// <summary>
    /// Writes the object in a fixed order: ComponentData, ActionKind, ComponentKind, then Text. A
    /// null token becomes a JSON null instead of an object. If the property set changes, this
    /// handler must stay in step with ComponentTokenPropInit, or reads and writes will disagree.
    /// </summary>
    private void ComponentTokenSerializeHandler(Utf8JsonWriter writer, BrinoVel.Model.Tokens.ComponentToken value)
    {
        if (value == null)
        {
            writer.WriteNullValue();
            return;
        }
        writer.WriteStartObject();
        writer.WriteString(PropName_ComponentData, value.ComponentData);
        // The enums are not written inline. Each is serialized through its JsonTypeInfo property,
        // so a converter registered in the options, such as a string-enum converter, changes how
        // it appears.
        writer.WritePropertyName(PropName_ActionKind);
        JsonSerializer.Serialize(writer, value.ActionKind, ActionKind);
        writer.WritePropertyName(PropName_ComponentKind);
        JsonSerializer.Serialize(writer, value.ComponentKind, ComponentKind);
        writer.WriteString(PropName_Text, value.Text);
        writer.WriteEndObject();
    }
    /// <summary>
    /// Describes a single constructor parameter named "text" at position 0, non-nullable and with
    /// no default. The serializer binds constructor parameters to properties by name without regard
    /// to case, so this parameter receives the JSON value of the Text property during
    /// deserialization.
    /// </summary>
    private static JsonParameterInfoValues[] ComponentTokenCtorParamInit() => new JsonParameterInfoValues[]
    {
        new JsonParameterInfoValues
        {
            Name = "text",
            ParameterType = typeof(string),
            Position = 0,
            HasDefaultValue = false,
            DefaultValue = null,
            IsNullable = false
        },
    };
    /// <summary>
    /// The first read asks Options for the metadata and stores it in a backing field. Later reads
    /// return the cached instance through ??=. The cast assumes the options resolve this exact enum
    /// type.
    /// </summary>
    public JsonTypeInfo<BrinoVel.Model.Tokens.Links.ActionKind> ActionKind
    {
        get
        {
            return _ActionKind ??= (JsonTypeInfo<BrinoVel.Model.Tokens.Links.ActionKind>)Options.GetTypeInfo(typeof(BrinoVel.Model.Tokens.Links.ActionKind))!;
        }
    }

    private JsonTypeInfo<BrinoVel.Model.Tokens.Links.ActionKind> Create_ActionKind(JsonSerializerOptions options)
    {
        // A custom converter found in the options for this type takes precedence. Otherwise the
        // default enum converter is used, which writes the underlying numeric value.
        if (!TryGetTypeInfoForRuntimeCustomConverter<BrinoVel.Model.Tokens.Links.ActionKind>(options, out JsonTypeInfo<BrinoVel.Model.Tokens.Links.ActionKind> jsonTypeInfo))
        {
            jsonTypeInfo = JsonMetadataServices.CreateValueInfo<BrinoVel.Model.Tokens.Links.ActionKind>(options, JsonMetadataServices.GetEnumConverter<BrinoVel.Model.Tokens.Links.ActionKind>(options));
        }

        // Stamps the metadata as coming from this context, so the options can tie the type info
        // back to the resolver that produced it.
        jsonTypeInfo.OriginatingResolver = this;
        return jsonTypeInfo;
    }
    /// <summary>
    /// Cached the same way as ActionKind: resolved once through Options, then reused from the
    /// backing field.
    /// </summary>
    public JsonTypeInfo<BrinoVel.Model.Tokens.Links.ComponentKind> ComponentKind
    {
        get
        {
            return _ComponentKind ??= (JsonTypeInfo<BrinoVel.Model.Tokens.Links.ComponentKind>)Options.GetTypeInfo(typeof(BrinoVel.Model.Tokens.Links.ComponentKind))!;
        }
    }

    private JsonTypeInfo<BrinoVel.Model.Tokens.Links.ComponentKind> Create_ComponentKind(JsonSerializerOptions options)
    {
        // Same precedence as for ActionKind: a converter registered in the options wins, otherwise
        // the default numeric enum converter is used.
        if (!TryGetTypeInfoForRuntimeCustomConverter<BrinoVel.Model.Tokens.Links.ComponentKind>(options, out JsonTypeInfo<BrinoVel.Model.Tokens.Links.ComponentKind> jsonTypeInfo))
        {
            jsonTypeInfo = JsonMetadataServices.CreateValueInfo<BrinoVel.Model.Tokens.Links.ComponentKind>(options, JsonMetadataServices.GetEnumConverter<BrinoVel.Model.Tokens.Links.ComponentKind>(options));
        }

        jsonTypeInfo.OriginatingResolver = this;
        return jsonTypeInfo;
    }
    /// <summary>
    /// Cached the same way as the other enum type infos.
    /// </summary>
    public JsonTypeInfo<BrinoVel.Model.Tokens.Links.LinkKind> LinkKind
    {
        get
        {
            return _LinkKind ??= (JsonTypeInfo<BrinoVel.Model.Tokens.Links.LinkKind>)Options.GetTypeInfo(typeof(BrinoVel.Model.Tokens.Links.LinkKind))!;
        }
    }

    private JsonTypeInfo<BrinoVel.Model.Tokens.Links.LinkKind> Create_LinkKind(JsonSerializerOptions options)
    {
        // Same converter precedence as the other enums, with the default numeric converter as the
        // fallback.
        if (!TryGetTypeInfoForRuntimeCustomConverter<BrinoVel.Model.Tokens.Links.LinkKind>(options, out JsonTypeInfo<BrinoVel.Model.Tokens.Links.LinkKind> jsonTypeInfo))
        {
            jsonTypeInfo = JsonMetadataServices.CreateValueInfo<BrinoVel.Model.Tokens.Links.LinkKind>(options, JsonMetadataServices.GetEnumConverter<BrinoVel.Model.Tokens.Links.LinkKind>(options));
        }

        jsonTypeInfo.OriginatingResolver = this;
        return jsonTypeInfo;
    }
    /// <summary>
    /// Cached metadata for ResponseLink, resolved once through Options and reused afterwards.
    /// </summary>
    public JsonTypeInfo<BrinoVel.Model.Tokens.Links.ResponseLink> ResponseLink
    {
        get
        {
            return _ResponseLink ??= (JsonTypeInfo<BrinoVel.Model.Tokens.Links.ResponseLink>)Options.GetTypeInfo(typeof(BrinoVel.Model.Tokens.Links.ResponseLink))!;
        }
    }

    private JsonTypeInfo<BrinoVel.Model.Tokens.Links.ResponseLink> Create_ResponseLink(JsonSerializerOptions options)
    {
        // The object description below is built only when no custom converter for ResponseLink is
        // registered. If one is registered, the converter's type info is returned unchanged apart
        // from the resolver stamp.
        if (!TryGetTypeInfoForRuntimeCustomConverter<BrinoVel.Model.Tokens.Links.ResponseLink>(options, out JsonTypeInfo<BrinoVel.Model.Tokens.Links.ResponseLink> jsonTypeInfo))
        {
            JsonObjectInfoValues<BrinoVel.Model.Tokens.Links.ResponseLink> objectInfo = new()
            {
                ObjectCreator = null,
                ObjectWithParameterizedConstructorCreator = static args => new BrinoVel.Model.Tokens.Links.ResponseLink((string)args[0], (BrinoVel.Model.Tokens.Links.LinkKind)args[1], (string)args[2]),
                PropertyMetadataInitializer = _ => ResponseLinkPropInit(options),
                ConstructorParameterMetadataInitializer = ResponseLinkCtorParamInit,
                ConstructorAttributeProviderFactory = () => typeof(BrinoVel.Model.Tokens.Links.ResponseLink).GetConstructor(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, new global::System.Type[] { typeof(string), typeof(BrinoVel.Model.Tokens.Links.LinkKind), typeof(string) }),
                SerializeHandler = ResponseLinkSerializeHandler
            };

            // Writing uses ResponseLinkSerializeHandler. Property and constructor details come
            // from ResponseLinkPropInit and ResponseLinkCtorParamInit.
            jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<BrinoVel.Model.Tokens.Links.ResponseLink>(options, objectInfo);
            // Leaves the type with default number handling, so no quoted or named-literal numbers
            // are enabled at type level.
            jsonTypeInfo.NumberHandling = default;
        }

        // Stamps the resolver here too, covering both the custom-converter result and the freshly
        // built object metadata.
        jsonTypeInfo.OriginatingResolver = this;
        return jsonTypeInfo;
    }
}
