/*
 * Shared pieces for quest checks: an operator evaluator for IComparable values, a base for checks
 * that compare an observed quantity with a configured threshold, and a base for checks built from
 * child checks.
 */
using UnityEngine;
using UniRx;
using System;

namespace Quests {
    public static class CompareOperatorExtensions {
        /// <summary>
        /// Compares value1 to value2 in that order, so subclasses pass the observed quantity first;
        /// Bigger with 5 and 3 is true, and any operator outside these cases yields false.
        /// </summary>
        public static bool Compare<T>(this CompareOperator o, T value1, T value2)
                where T : IComparable {

            switch(o) {
                case CompareOperator.Bigger:
                    return value1.CompareTo(value2) > 0;
                case CompareOperator.BiggerOrEqual:
                    return value1.CompareTo(value2) >= 0;
                case CompareOperator.Equal:
                    return value1.CompareTo(value2) == 0;
                case CompareOperator.Lesser:
                    return value1.CompareTo(value2) < 0;
                case CompareOperator.LesserOrEqual:
                    return value1.CompareTo(value2) <= 0;
            }

            return false;
        }
    }

    public abstract class CheckValue<T> : QuestCheck {
        public CompareOperator Operator;
        public T Value;
    }

    abstract class CompositeCheck : QuestCheck {
        public QuestCheck[] Checks;
    }
}
