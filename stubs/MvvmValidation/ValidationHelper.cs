// Stands in for MvvmValidation (not served here): the validator each view model fills with rules and runs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace MvvmValidation
{
    public interface IValidationRule
    {
        object Target { get; }
    }

    /// <summary>
    /// Holds rules in the order added; ValidateAll runs them in that order (skipping those of a target that already failed) and collects the failures.
    /// </summary>
    public class ValidationHelper
    {
        private readonly object _Gate = new object();
        private readonly List<Rule> _Rules = new List<Rule>();

        /// <summary>
        /// The rule's target is the property's name.
        /// </summary>
        public IValidationRule AddRule(Expression<Func<object>> propertyExpression, Func<RuleResult> validateDelegate)
        {
            return AddRule(PropertyName(propertyExpression), validateDelegate);
        }

        public IValidationRule AddRule(string targetName, Func<RuleResult> validateDelegate)
        {
            var rule = new Rule(targetName, validateDelegate);
            lock (_Gate)
            {
                _Rules.Add(rule);
            }
            return rule;
        }

        public void RemoveAllRules()
        {
            lock (_Gate)
            {
                _Rules.Clear();
            }
        }

        public ValidationResult ValidateAll()
        {
            List<Rule> rules;
            lock (_Gate)
            {
                rules = _Rules.ToList();
            }
            var errors = new List<ValidationError>();
            var failedTargets = new HashSet<object>();
            foreach (var rule in rules)
            {
                // As in MvvmValidation, a target's later rules are skipped once one of its rules failed.
                if (failedTargets.Contains(rule.Target))
                {
                    continue;
                }
                var result = rule.Validate();
                if (!result.IsValid)
                {
                    failedTargets.Add(rule.Target);
                }
                errors.AddRange(result.Errors.Select(text => new ValidationError(text, rule.Target)));
            }
            return new ValidationResult(errors);
        }

        private static string PropertyName(Expression<Func<object>> propertyExpression)
        {
            var body = propertyExpression.Body;
            // Value-type properties are boxed, which wraps the member access in a Convert.
            if (body is UnaryExpression unary)
            {
                body = unary.Operand;
            }
            return body is MemberExpression member
                ? member.Member.Name
                : throw new ArgumentException("Expected a property access such as () => Name.", nameof(propertyExpression));
        }

        private class Rule : IValidationRule
        {
            private readonly Func<RuleResult> _Validate;

            public Rule(object target, Func<RuleResult> validate)
            {
                Target = target;
                _Validate = validate;
            }

            public object Target { get; }

            public RuleResult Validate()
            {
                return _Validate();
            }
        }
    }

    public static class ValidationHelperExtensions
    {
        /// <summary>
        /// Fails when the property is null or a blank string.
        /// </summary>
        public static IValidationRule AddRequiredRule(this ValidationHelper validator, Expression<Func<object>> propertyExpression, string errorMessage)
        {
            var getValue = propertyExpression.Compile();
            return validator.AddRule(propertyExpression, () =>
            {
                var value = getValue();
                return RuleResult.Assert(value != null && !(value is string text && string.IsNullOrWhiteSpace(text)), errorMessage);
            });
        }
    }
}
