using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using JetBrains.Annotations;

namespace BriviNex.BaseLib.Presentation.Design.Extensions
{
    /// <summary>
    /// Extension methods for <see cref="TypeBuilder"/>.
    /// </summary>
    internal static class TypeBuilderExtension
    {
        /// <summary>
        /// Defined pass-through constructors (i.e. constructors that just call the corresponding base constructor)
        /// on the generated subtype.
        /// </summary>
        /// <param name="typeBuilder">A TypeBuilder.</param>
        /// <param name="baseType">The base type.</param>
        /// <remarks>
        /// <para>
        /// Based on the "Create a Type That Inherits from ClassA to Override MethodX of ClassA" section
        /// at https://msdn.microsoft.com/en-us/library/ms145153.aspx.
        /// </para>
        /// <para>
        /// The method is currently not used. It is being used when dynamic-generating a type at runtime will be required (e.g. when implementing a new items collection editor).
        /// </para>
        /// </remarks>
        public static void CreatePassThroughConstructors([NotNull] this TypeBuilder typeBuilder,
            [NotNull] Type baseType)
        {
            // ReSharper disable once PossibleNullReferenceException
            foreach (var constructorInfo in
                baseType.GetConstructors(BindingFlags.Public | BindingFlags.Instance).
                    Union(baseType.GetConstructors(BindingFlags.NonPublic | BindingFlags.Instance)))
            {
                // Ignore the non-sense ones
                if (constructorInfo.IsPrivate)
                    continue;

                // Get the constructor parameters
                var pPs = constructorInfo.GetParameters();

                // We cannot match params arrays
                // ReSharper disable once PossibleNullReferenceException
                // ReSharper disable once PossibleNullReferenceException
                if ((pPs.Length != 0) && (pPs.Last()?.IsDefined(typeof(ParamArrayAttribute), false) ?? false))
                    continue;

                // ReSharper disable once PossibleNullReferenceException
                var pTypes = pPs.Select(p => p.ParameterType).ToArray();
                // Custom modifiers are copied so the new signature matches the base constructor
                // exactly; otherwise the call below can bind to a different overload or fail.
                var rTypes = pPs.Select(p => p.GetRequiredCustomModifiers()).ToArray();
                var oTypes = pPs.Select(p => p.GetOptionalCustomModifiers()).ToArray();

                // Define the Constructor
                var constructor = typeBuilder.DefineConstructor(
                    MethodAttributes.Public, constructorInfo.CallingConvention, pTypes, rTypes, oTypes);

                // Add constructor parameter attributes
                for (int i = 0; i < pPs.Length; i++)
                {
                    // Parameter positions are 1-based in DefineParameter because position 0 is the
                    // return value.
                    var source = pPs[i];
                    var target = constructor.DefineParameter(i + 1, source.Attributes, source.Name);
                    // RawDefaultValue is copied only when HasDefault is set, keeping optional
                    // arguments optional on the subtype.
                    if ((source.Attributes & ParameterAttributes.HasDefault) != 0)
                    {
                        target.SetConstant(source.RawDefaultValue);
                    }
                    // Attributes that cannot be rebuilt are dropped silently, so the generated
                    // parameters may carry fewer attributes than the base.
                    var customAttributes = source.GetCustomAttributesData();
                    if (customAttributes != null)
                    {
                        var customAttributeBuilders = BuildCustomAttributes(customAttributes);
                        foreach (var customAttributeBuilder in customAttributeBuilders)
                        {
                            target.SetCustomAttribute(customAttributeBuilder);
                        }
                    }
                }

                // Add constructor attributes
                var constructorCustomAttributes = constructorInfo.GetCustomAttributesData();
                // Constructor attributes are copied after the parameters, before the body is
                // emitted.
                if (constructorCustomAttributes != null)
                {
                    var customAttributeBuilders = BuildCustomAttributes(constructorCustomAttributes);
                    foreach (var customAttributeBuilder in customAttributeBuilders)
                    {
                        constructor.SetCustomAttribute(customAttributeBuilder);
                    }
                }

                // Call the base constructor
                var il = constructor.GetILGenerator();
                // The body loads "this", then arguments 1..n in order, and calls the base
                // constructor; for two parameters this emits ldarg.0, ldarg 1, ldarg 2, call.
                il.Emit(OpCodes.Nop);
                il.Emit(OpCodes.Ldarg_0);
                for (int i = 1; i <= pPs.Length; i++)
                {
                    // The short overload of Ldarg covers any parameter count a constructor can
                    // have.
                    il.Emit(OpCodes.Ldarg, (short)i);
                }
                // Call rather than Callvirt: a base constructor must be invoked non-virtually.
                il.Emit(OpCodes.Call, constructorInfo);
                il.Emit(OpCodes.Ret);
            }
        }

        /// <summary>
        /// Adds the specified property to this object, wrapping the specified begin and end operations.
        /// </summary>
        /// <param name="typeBuilder">A TypeBuilder.</param>
        /// <param name="propertyInfo">The property to include.</param>
        /// <remarks>
        /// <para>
        /// Based on the "Create a Type That Inherits from ClassA to Override MethodX of ClassA" section
        /// at https://msdn.microsoft.com/en-us/library/ms145153.aspx.
        /// </para>
        /// <para>
        /// The method is currently not used. It is being used when dynamic-generating a type at runtime will be required (e.g. when implementing a new items collection editor).
        /// </para>
        /// </remarks>
        public static void AddProperty([NotNull] this TypeBuilder typeBuilder, [NotNull] PropertyInfo propertyInfo)
        {
            // Each property gets its own backing field named "_" plus the property name, e.g.
            // "_Count"; two properties with the same name would clash here.
            string name = propertyInfo.Name;
            var propertyType = propertyInfo.PropertyType;
            var fieldBuilder = typeBuilder.DefineField("_" + name, propertyType, FieldAttributes.Private);

            // Only public accessors are returned, so a non-public getter or setter is not
            // overridden.
            var getMethodInfo = propertyInfo.GetGetMethod();

            if (getMethodInfo != null)
            {
                // Virtual is needed for DefineMethodOverride to accept the method as an override
                // of the base accessor.
                var getMethodB = typeBuilder.DefineMethod(
                    getMethodInfo.Name,
                    MethodAttributes.Public | MethodAttributes.Virtual,
                    propertyType, Type.EmptyTypes);
                // Getter returns the backing field only; no base implementation is called.
                var getIL = getMethodB.GetILGenerator();
                getIL.Emit(OpCodes.Ldarg_0);
                getIL.Emit(OpCodes.Ldfld, fieldBuilder);
                getIL.Emit(OpCodes.Ret);
                // ReSharper disable once PossibleNullReferenceException
                typeBuilder.DefineMethodOverride(getMethodB, getMethodInfo);
            }

            // Setter stores the value only, with no change notification.
            var setMethodInfo = propertyInfo.GetSetMethod();
            if (setMethodInfo != null)
            {
                // The setter's single parameter must have the property type to match the base
                // accessor's signature.
                var setMethodB = typeBuilder.DefineMethod(
                    setMethodInfo.Name,
                    MethodAttributes.Public | MethodAttributes.Virtual,
                    typeof(void), new Type[] {propertyInfo.PropertyType});
                var setIL = setMethodB.GetILGenerator();
                setIL.Emit(OpCodes.Ldarg_0);
                setIL.Emit(OpCodes.Ldarg_1);
                setIL.Emit(OpCodes.Stfld, fieldBuilder);
                setIL.Emit(OpCodes.Ret);
                // ReSharper disable once PossibleNullReferenceException
                typeBuilder.DefineMethodOverride(setMethodB, setMethodInfo);
            }
        }

        /// <summary>
        /// Converts a sequence of <see cref="CustomAttributeData"/> to an array
        /// of corresponding <see cref="CustomAttributeBuilder"/> objects, which can be used for further
        /// dynamic assembly building.
        /// </summary>
        /// <param name="customAttributes">The custom attributes.</param>
        /// <remarks>
        /// Attributes that cannot be recreated (weird circumstances) will be ignored without an error.
        /// </remarks>
        [NotNull]
        private static CustomAttributeBuilder[] BuildCustomAttributes(
            [NotNull] IEnumerable<CustomAttributeData> customAttributes)
        {
            // Entries whose constructor or named arguments are missing are skipped, so the result
            // can be shorter than the input.
            var customAttributeBuilders = new List<CustomAttributeBuilder>();

            foreach (var customAttribute in customAttributes)
            {
                // https://msdn.microsoft.com/de-de/library/system.reflection.emit.customattributebuilder(v=vs.90).aspx
                // says this: "The CustomAttributeBuilder constructors do not create a custom attribute if NamedFields,
                // NamedProperties, FieldValues or PropertyValues are invalid."
                if (customAttribute?.Constructor == null || customAttribute.NamedArguments == null)
                    continue;

                // Only raw values are taken; the arguments' types come from the constructor
                // signature.
                var constructorArguments =
                    customAttribute.ConstructorArguments.Select(GetArgumentValue).ToArray();

                // Names and values are split by member kind with the same filter and order, so
                // index i of the info array matches index i of the value array.
                var customAttributePropertyInfos =
                    customAttribute.NamedArguments.Select(a => a.MemberInfo).OfType<PropertyInfo>().ToArray();
                var customAttributePropertyValues =
                    customAttribute.NamedArguments.Where(a => a.MemberInfo is PropertyInfo).
                        Select(a => GetArgumentValue(a.TypedValue)).ToArray();

                var customAttributeFieldInfos =
                    customAttribute.NamedArguments.Select(a => a.MemberInfo).OfType<FieldInfo>().ToArray();

                var customAttributeFieldValues =
                    customAttribute.NamedArguments.Where(a => a.MemberInfo is FieldInfo).
                        Select(a => GetArgumentValue(a.TypedValue)).ToArray();

                // The builder constructor throws on mismatched or invalid arguments; that
                // exception is not caught here.
                customAttributeBuilders.Add(
                    new CustomAttributeBuilder(customAttribute.Constructor, constructorArguments,
                        customAttributePropertyInfos, customAttributePropertyValues, customAttributeFieldInfos,
                        customAttributeFieldValues));
            }

            // Empty input gives an empty array, never null.
            return customAttributeBuilders.ToArray();
        }

        /// <summary>
        /// The value of an attribute argument as the builder takes it: reflection gives an array
        /// argument as a collection of typed arguments, which is made an array of their values.
        /// </summary>
        [CanBeNull]
        private static object GetArgumentValue(CustomAttributeTypedArgument argument)
        {
            var elements = argument.Value as ReadOnlyCollection<CustomAttributeTypedArgument>;
            if (elements == null)
                return argument.Value;
            var array = Array.CreateInstance(argument.ArgumentType.GetElementType(), elements.Count);
            for (int i = 0; i < elements.Count; i++)
                array.SetValue(GetArgumentValue(elements[i]), i);
            return array;
        }

    }
}
