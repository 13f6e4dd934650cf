/*
 * Parses XPath strings of the form path[@attr='value'] or path[@attr!='value'] into an
 * XPathCondition, and splits a trailing @attribute off a path. SplitExpression returns a None
 * condition when there is no bracket. Otherwise it reads the bracketed condition by regex, and
 * GetConditionFromString turns the operator into the enum.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Condition = FCRenamer.XPathCondition.Condition;

namespace FCRenamer
{
    struct XPathCondition
    {
        public enum Condition
        {
            Equals,
            NotEqual,
            None
        }
        public string _xpath;
        public string _attribute;
        public string _value;
        public Condition _condition;

        public XPathCondition(string xpath, string attribute, string value, Condition condition)
        {
            _xpath = xpath;
            _attribute = attribute;
            _value = value;
            _condition = condition;
        }
    }
    class XPathExpressionParser
    {
        private static XPathCondition.Condition GetConditionFromString(string input)
        {
            // Only = and != are accepted. Anything else throws, including the empty string that
            // SplitExpression passes when its regex finds no match.
            switch (input)
            {
                case "=": return XPathCondition.Condition.Equals;
                case "!=": return XPathCondition.Condition.NotEqual;
                default: throw new Exception("Incorrect token in condition" + input);
            }
        }
        private static string ExpressionInsideBrackets(string expression)
        {
            // Takes the text between the first '[' and the last ']'. For example, a[@b='c'] gives
            // @b='c'.
            var start = expression.IndexOf('[');
            var end = expression.LastIndexOf(']');
            return expression.Substring(start + 1, end - start - 1);
        }

        private static string ExpressionBeforeBracket(string expression)
        {
            var index = expression.IndexOf('[');
            return expression.Substring(0, index);
        }
        /// <summary>
        /// Метод Разделения xpath на составляющие отвечающие за условие и нужно ли условие.
        /// </summary>
        /// <param name="expression">input</param>
        public static XPathCondition SplitExpression(string expression)
        {
            if (!expression.Contains("["))
            {
                return new XPathCondition(expression, "", "", XPathCondition.Condition.None);
            }
            //xpath[@attr=value]
            var insideBrackets = ExpressionInsideBrackets(expression);
            var beforeBracket = ExpressionBeforeBracket(expression);
            // Example: Doc[@Type='1'] gives path Doc, attribute Type, value 1 and Equals. The
            // regex runs on the whole expression, so the first condition anywhere in it is used.
            Regex conditionExpr = new Regex(@"@([[0-9А-Яа-яA-Za-z*]+)(=|!=)'([]0-9A-Za-z']+)'");
            var match = conditionExpr.Match(expression);
            var attrib = match.Groups[1].Value;
            var condition = GetConditionFromString(match.Groups[2].Value);
            var value = match.Groups[3].Value;
            return new XPathCondition(beforeBracket, attrib, value, condition);
        }

        public static Tuple<string, string> SplitXpath(string xpath)
        {
            // Example: a/b/@c gives ("a/b", "c"); the character just before @ is also dropped. An
            // @ at index 0, or no @ at all, leaves the path whole with an empty attribute.
            var attributeSeparator = xpath.LastIndexOf("@");
            if (attributeSeparator > 0)
            {
                string attribute = xpath.Substring(attributeSeparator + 1);
                return Tuple.Create(xpath.Substring(0, attributeSeparator - 1), attribute);
            }
            return Tuple.Create(xpath, "");
        }
    }
}
