using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

#pragma warning disable 1591 // ReSharper disable once CheckNamespace

namespace JetBrains.Annotations
{

    /// <summary>
    /// Indicates that marked element should be localized or not.
    /// </summary>
    /// <example><code>
    /// [LocalizationRequiredAttribute(true)]
    /// public class Foo {
    ///   private string str = "my string"; // Warning: Localizable string
    /// }
    /// </code></example>
    [AttributeUsage(AttributeTargets.All)]
    [ComVisible(false)]
    [SuppressMessage("Microsoft.Design", "CA1019:DefineAccessorsForAttributeArguments")]
    [SuppressMessage("ReSharper", "UnusedMember.Global")]
    [SuppressMessage("ReSharper", "MemberCanBePrivate.Global")]
    [SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Local")]
    [SuppressMessage("ReSharper", "NotAccessedField.Local")]
    [SuppressMessage("ReSharper", "UnusedParameter.Local")]
    [SuppressMessage("ReSharper", "InheritdocConsiderUsage")]
    public sealed class LocalizationRequiredAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LocalizationRequiredAttribute"/> class.
        /// </summary>
        public LocalizationRequiredAttribute(bool required)
        {
            // Required is also publicly settable after construction, so Equals compares its
            // current value.
            Required = required;
        }

        /// <summary>
        /// Gets or sets a value indicating whether to require the localization.
        /// </summary>
        public bool Required { get; set; }

        /// <summary>
        /// Determines whether the specified object is equal to this instance.
        /// </summary>
        public override bool Equals([CanBeNull] object obj)
        {
            // A null argument or any other attribute type gives false.
            return obj is LocalizationRequiredAttribute other && other.Required == Required;
        }

        public override int GetHashCode()
        {
            // The base Attribute hash is computed from field values, so two instances with the
            // same Required value hash alike.
            return base.GetHashCode();
        }
    }

    /// <summary>
    /// Indicates that the marked parameter holds the name of a parameter of the invoking method.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    [ComVisible(false)]
    [SuppressMessage("ReSharper", "UnusedParameter.Local")]
    public sealed class InvokerParameterNameAttribute : Attribute
    {
    }

    /// <summary>
    /// Indicates that the method marked with this attribute is an assertion method,
    /// i.e. it halts the control flow if one of the conditions is satisfied.
    /// To set the condition, mark one of the parameters with <see cref="AssertionConditionAttribute" />.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    [ComVisible(false)]
    [SuppressMessage("ReSharper", "UnusedParameter.Local")]
    public sealed class AssertionMethodAttribute : Attribute
    {
    }

    /// <summary>
    /// Indicates the condition parameter of the assertion method.
    /// The method itself should be marked by <see cref="AssertionMethodAttribute"/> attribute.
    /// The mandatory argument of the attribute is the assertion type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    [ComVisible(false)]
    [SuppressMessage("ReSharper", "UnusedParameter.Local")]
    public sealed class AssertionConditionAttribute : Attribute
    {
        /// <summary>
        /// Initializes new instance of AssertionConditionAttribute
        /// </summary>
        /// <param name="conditionType">Specifies condition type</param>
        public AssertionConditionAttribute(AssertionConditionType conditionType)
        {
            // The value is fixed at construction; no setter exists.
            myConditionType = conditionType;
        }

        /// <summary>
        /// Gets condition type
        /// </summary>
        public AssertionConditionType ConditionType => myConditionType;

        /// <summary>
        /// The field is hidden in the debugger because ConditionType exposes the same value.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly AssertionConditionType myConditionType;
    }

    /// <summary>
    /// Specifies assertion type. If the assertion method argument satisfies the condition,
    /// then the execution continues. Otherwise, execution is assumed to be halted
    /// </summary>
    [ComVisible(false)]
    public enum AssertionConditionType
    {
        /// <summary>
        /// Marked parameter should be evaluated to true
        /// </summary>
        IS_TRUE = 0,
        /// <summary>
        /// Marked parameter should be evaluated to false
        /// </summary>
        IS_FALSE = 1,
        /// <summary>
        /// Marked parameter should be evaluated to null value
        /// </summary>
        IS_NULL = 2,
        /// <summary>
        /// Marked parameter should be evaluated to not null value
        /// </summary>
        IS_NOT_NULL = 3,
    }

    /// <summary>
    /// Indicates how an implicitly used symbol is used.
    /// </summary>
    [ComVisible(false)]
    [Flags]
    public enum ImplicitUseKindFlags
    {
        /// <summary>
        /// An enum member may refer to members declared after it. Default is 1 | 2 | 4 = 7, so it
        /// includes fixed-signature instantiation but not 8.
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
        Access = 1,
        Assign = 2,
        InstantiatedWithFixedConstructorSignature = 4,
        /// <summary>
        /// This flag (8) is not part of Default and must be requested explicitly.
        /// </summary>
        InstantiatedNoFixedConstructorSignature = 8,
    }

    /// <summary>
    /// Indicates what parts of an implicitly used symbol are considered used.
    /// </summary>
    [ComVisible(false)]
    [Flags]
    public enum ImplicitUseTargetFlags
    {
        /// <summary>
        /// Default equals Itself (1), so members are not covered unless Members is added.
        /// </summary>
        Default = Itself,
        Itself = 1,
        Members = 2,
        /// <summary>
        /// WithMembers is 1 | 2 = 3.
        /// </summary>
        WithMembers = Itself | Members,
    }

    /// <summary>
    /// Indicates that the marked method unconditionally terminates the control flow.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    [ComVisible(false)]
    [SuppressMessage("ReSharper", "UnusedMember.Global")]
    [SuppressMessage("ReSharper", "UnusedParameter.Local")]
    public sealed class TerminatesProgramAttribute : Attribute
    {
    }

    /// <summary>
    /// Indicates that the value of the marked type (or its derivatives)
    /// cannot be compared using '==' or '!=' operator and <c>Equals()</c>
    /// should be used instead. However, using '==' or '!=' for comparison
    /// with <c>null</c> is always permitted.
    /// </summary>
    /// <example><code>
    /// [CannotApplyEqualityOperator]
    /// class NoEquality { }
    /// class UsesNoEquality {
    ///   public void Test() {
    ///     var var1 = new NoEquality();
    ///     var var2 = new NoEquality();
    ///     if (var1 == var2) { // Warning
    ///       PrintValue(var1);
    ///     }
    ///   }
    /// }
    /// </code></example>
    [AttributeUsage(
    AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface)]
    [ComVisible(false)]
    [SuppressMessage("ReSharper", "UnusedMember.Global")]
    public sealed class CannotApplyEqualityOperatorAttribute : Attribute
    {
    }

    /// <summary>
    /// When applied to a target attribute, specifies a requirement for any type to be marked
    /// with the target attribute to implement or inherit specific type or types.
    /// </summary>
    /// <example><code>
    /// [BaseTypeRequired(typeof(IComponent)] // Specify requirement
    /// public class ComponentAttribute : Attribute { }
    /// [Component] // ComponentAttribute requires implementing IComponent interface
    /// public class MyComponent : IComponent { }
    /// </code></example>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    [ComVisible(false)]
    [BaseTypeRequired(typeof(Attribute))]
    [SuppressMessage("ReSharper", "UnusedMember.Local")]
    public sealed class BaseTypeRequiredAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BaseTypeRequiredAttribute"/> class
        /// with specified base type.
        /// </summary>
        /// <param name="baseType">Type of the base.</param>
        public BaseTypeRequiredAttribute([NotNull] Type baseType)
        {
            // A single base type is wrapped in a one-element array. Several required types come
            // from applying the attribute repeatedly, which AllowMultiple permits.
            myBaseTypes = new[] { baseType };
        }

        /// <summary>
        /// Gets the types.
        /// </summary>
        public IEnumerable<Type> BaseTypes => myBaseTypes;

        /// <summary>
        /// The field is hidden in the debugger because BaseTypes exposes the same array.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly Type[] myBaseTypes;
    }

    /// <summary>
    /// Indicates that the marked symbol is part of the public API and is therefore treated as used.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    [ComVisible(false)]
    [SuppressMessage("ReSharper", "UnusedMember.Local")]
    [MeansImplicitUse]
    public sealed class PublicAPIAttribute : Attribute
    {
        /// <summary>
        /// Without a comment the attribute only marks the symbol as used.
        /// </summary>
        public PublicAPIAttribute()
        {
        }

        /// <summary>
        /// The comment argument is not stored; it is read only in source.
        /// </summary>
        public PublicAPIAttribute([NotNull] string comment)
        {
        }
    }

    /// <summary>
    /// Indicates that the marked parameter is completely handled while the invoked method is executing.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    [ComVisible(false)]
    [SuppressMessage("ReSharper", "UnusedParameter.Local")]
    public sealed class InstantHandleAttribute : Attribute
    {
    }

    /// <summary>
    /// Indicates that the annotated method is pure - that it does not make any visible state changes,
    /// i.e. doesn't change other objects' states.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    [ComVisible(false)]
    [SuppressMessage("ReSharper", "UnusedParameter.Local")]
    public sealed class PureAttribute : Attribute
    {
    }

    /// <summary>
    /// Indicates that the parameter value is a path.
    /// </summary>
    /// <remarks>
    /// <para>A base path can be supplied.</para>
    /// </remarks>
    /// <example>
    /// <code>
    /// void Foo([PathReference] string localPath) // Intelligent context
    /// void Foo([PathReference("../images")] string appPath) // Intelligent context
    /// </code>
    /// </example>
    [AttributeUsage(AttributeTargets.Parameter)]
    [ComVisible(false)]
    [SuppressMessage("ReSharper", "UnusedMember.Local")]
    public class PathReferenceAttribute : Attribute
    {
        /// <summary>
        /// With this constructor BasePath stays null.
        /// </summary>
        public PathReferenceAttribute()
        {
        }

        /// <summary>
        /// The base path is itself marked as a path reference, so it gets the same path checking as
        /// the paths it qualifies.
        /// </summary>
        public PathReferenceAttribute([NotNull, PathReference] string basePath)
        {
            BasePath = basePath;
        }

        public string BasePath
        {
            get;
            // BasePath can only be set through the constructor.
            private set;
        }
    }

    /// <summary>
    /// ASP.NET MVC attribute. Indicates that the marked parameter is an MVC model type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    [ComVisible(false)]
    [SuppressMessage("ReSharper", "UnusedParameter.Local")]
    public sealed class AspMvcModelTypeAttribute : Attribute
    {
    }

    /// <summary>
    /// ASP.NET MVC attribute. Indicates that the marked parameter is an MVC master page.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    [ComVisible(false)]
    [SuppressMessage("ReSharper", "UnusedParameter.Local")]
    public sealed class AspMvcMasterAttribute : Attribute
    {
    }

    /// <summary>
    /// ASP.NET MVC attribute. If applied to a parameter, indicates that the parameter
    /// is an MVC view. If applied to a method, the MVC view name is calculated
    /// implicitly from the context.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter)]
    [ComVisible(false)]
    [SuppressMessage("ReSharper", "UnusedMember.Local")]
    public sealed class AspMvcViewAttribute : PathReferenceAttribute
    {
    }

    /// <summary>
    /// ASP.NET MVC attribute. When applied to a parameter,
    /// indicates that this parameter is an MVC template.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    [ComVisible(false)]
    [SuppressMessage("ReSharper", "UnusedParameter.Local")]
    public sealed class AspMvcTemplateAttribute : Attribute
    {
    }
}
