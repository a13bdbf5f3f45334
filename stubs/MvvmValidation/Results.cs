// Stands in for MvvmValidation (not served here): the rule and validation results the app's view models read.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace MvvmValidation
{
    public class RuleResult
    {
        private RuleResult(IEnumerable<string> errors)
        {
            Errors = errors.ToList();
        }

        internal IReadOnlyList<string> Errors { get; }

        internal bool IsValid => Errors.Count == 0;

        public static RuleResult Valid()
        {
            return new RuleResult(Enumerable.Empty<string>());
        }

        public static RuleResult Invalid(string error)
        {
            return new RuleResult(new[] { error });
        }

        public static RuleResult Assert(bool condition, string errorMessage)
        {
            return condition ? Valid() : Invalid(errorMessage);
        }
    }

    public class ValidationError
    {
        public ValidationError(string errorText, object target)
        {
            ErrorText = errorText;
            Target = target;
        }

        public string ErrorText { get; }

        /// <summary>
        /// The property name (or target name) the failed rule was added for.
        /// </summary>
        public object Target { get; }

        public override string ToString()
        {
            return ErrorText;
        }
    }

    public class ValidationErrorCollection : ReadOnlyCollection<ValidationError>
    {
        public ValidationErrorCollection(IList<ValidationError> errors) : base(errors)
        {
        }
    }

    public class ValidationResult
    {
        public ValidationResult(IList<ValidationError> errors)
        {
            ErrorList = new ValidationErrorCollection(errors);
        }

        public bool IsValid => ErrorList.Count == 0;

        public ValidationErrorCollection ErrorList { get; }

        /// <summary>
        /// The error texts, one per line.
        /// </summary>
        public override string ToString()
        {
            return string.Join(System.Environment.NewLine, ErrorList.Select(e => e.ErrorText));
        }
    }
}
