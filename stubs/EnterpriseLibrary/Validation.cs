// Stand-in for the Enterprise Library Validation Application Block
// (Microsoft.Practices.EnterpriseLibrary.Validation), which no registry serves here. Only the members
// the project calls: self-validation by rule set, ValidationResults and the RegexValidator.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using Microsoft.Practices.EnterpriseLibrary.Validation.Validators;

namespace Microsoft.Practices.EnterpriseLibrary.Validation
{
    public class ValidationResult
    {
        public ValidationResult(string message, object target, string key, string tag, Validator validator)
        {
            Message = message;
            Target = target;
            Key = key;
            Tag = tag;
            Validator = validator;
        }

        public string Message { get; private set; }
        public object Target { get; private set; }
        public string Key { get; private set; }
        public string Tag { get; private set; }
        public Validator Validator { get; private set; }
    }

    public class ValidationResults : IEnumerable<ValidationResult>
    {
        private readonly List<ValidationResult> results = new List<ValidationResult>();

        public bool IsValid { get { return results.Count == 0; } }

        public void AddResult(ValidationResult result)
        {
            results.Add(result);
        }

        public IEnumerator<ValidationResult> GetEnumerator() { return results.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public static class Validation
    {
        /// <summary>Runs every [SelfValidation] method of the target's class that belongs to one of the rule sets.</summary>
        public static ValidationResults Validate<T>(T target, params string[] rulesets)
        {
            ValidationResults results = new ValidationResults();
            // Unlike Enterprise Library, which runs [SelfValidation] methods only on classes
            // marked [HasSelfValidation] and also applies attribute and configuration validators,
            // this stub invokes every self-validation method of T in the given rule sets whether
            // or not the class has that mark, and runs nothing else.
            foreach (MethodInfo method in typeof(T).GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                foreach (SelfValidationAttribute attribute in method.GetCustomAttributes(typeof(SelfValidationAttribute), true))
                {
                    if (Array.IndexOf(rulesets, attribute.Ruleset ?? string.Empty) >= 0)
                    {
                        method.Invoke(target, new object[] { results });
                    }
                }
            }
            return results;
        }
    }
}

namespace Microsoft.Practices.EnterpriseLibrary.Validation.Validators
{
    [AttributeUsage(AttributeTargets.Class)]
    public class HasSelfValidationAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class SelfValidationAttribute : Attribute
    {
        public string Ruleset { get; set; }
    }

    public abstract class Validator
    {
        public abstract ValidationResults Validate(object target);
    }

    public class RegexValidator : Validator
    {
        private readonly string pattern;

        public RegexValidator(string pattern)
        {
            this.pattern = pattern;
        }

        public override ValidationResults Validate(object target)
        {
            ValidationResults results = new ValidationResults();
            string text = target as string;
            if (text == null || !Regex.IsMatch(text, pattern))
            {
                results.AddResult(new ValidationResult("The value does not match the pattern.", target, null, null, this));
            }
            return results;
        }
    }
}
