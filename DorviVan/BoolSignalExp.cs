/*
 * Parses a boolean expression over named channels and evaluates it element by element over boolean
 * arrays. The constructor removes whitespace and makes precedence explicit by wrapping each ==,
 * then each ^, then each && together with its operands in parentheses, dropping wraps that add
 * nothing, so eval can read the string strictly left to right. Callers register an array per name
 * with setValue before calling eval. eval walks the string, recurses into each parenthesised group
 * through a new instance that shares the same value map, and combines slices of the arrays with
 * binary_op and unary_op.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace DorviVan
{
    // Parses and evaluates boolean expressions over named signal channels
    public class BoolSignalExp
    {
        /// <summary>
        /// The two-character operators are found in eval by building a token one character at a
        /// time until it equals one of these strings; || gets no inserted parentheses, so it binds
        /// loosest.
        /// </summary>
        private const string TOKEN_OR = "||";
        private const string TOKEN_AND = "&&";
        private const string TOKEN_EQUALS = "==";
        private const string TOKEN_XOR = "^";
        private const string TOKEN_NOT = "!";
        private const string TOKEN_PAREN_OPEN = "(";
        private const string TOKEN_PAREN_CLOSE = ")";

        /// <summary>
        /// IsMatch is unanchored, so it is true for any string holding at least one letter or
        /// digit; eval ends a name where the next character is not a letter or digit.
        /// </summary>
        private static Regex valid_var_names = new Regex("[a-zA-Z0-9]+");

        /// <summary>
        /// Holds the expression after whitespace removal and parenthesis rewriting; every index
        /// used by the helpers refers to this string, which they modify in place.
        /// </summary>
        private string exp;
        /// <summary>
        /// eval hands this same dictionary to sub-expressions, so values set on the outer
        /// expression are visible inside parentheses.
        /// </summary>
        private Dictionary<string, bool[]> values;

        public BoolSignalExp(string e)
        {
            if (e == null)
                throw new ArgumentNullException("Please enter a string expression.");

            Regex whitespace = new Regex("\\s+");
            // Removing all whitespace first lets the index arithmetic below treat each character
            // as an operand, an operator or a parenthesis.
            exp = whitespace.Replace(e, "");
            if (exp.Length <= 0)
                throw new ArgumentException("Please enter a non-empty string.");

            // The order sets precedence, with == grouping tightest, then ^, then &&; for example
            // a||b^c&&d becomes a||(b^c)&&d and then a||((b^c)&&d).
            doAllParens(TOKEN_EQUALS);
            doAllParens(TOKEN_XOR);
            doAllParens(TOKEN_AND);

            // remove parentheses that are not needed
            for (int i = 0; i < exp.Length; i++)
            {
                string ch = exp.Substring(i, 1);
                if (ch == TOKEN_PAREN_OPEN || ch == TOKEN_PAREN_CLOSE)
                {
                    int match = findMatchingParen(i);
                    if (match == -1)
                        throw new ArgumentException("Expression does not have balanced parentheses.");
                    if (ch == TOKEN_PAREN_OPEN && !parensNecessary(i, match))
                    {
                        // The closing parenthesis is removed first because it lies after i, so
                        // index i stays valid; i-- makes the loop recheck whatever has moved into
                        // position i, so nested redundant pairs such as ((a&&b)) are peeled one
                        // pair at a time.
                        exp = exp.Remove(match, 1);
                        exp = exp.Remove(i, 1);
                        i--;
                    }
                }
            }

            // The map starts empty, so names must be set with setValue before eval.
            values = new Dictionary<string, bool[]>();
        }

        /// <summary>
        /// For an opening parenthesis this scans right, counting depth, and returns the index where
        /// the depth returns to zero, or -1 if it never does; a character that is not a parenthesis
        /// gives -1.
        /// </summary>
        private int findMatchingParen(int idx)
        {
            if (exp.Substring(idx, 1) == TOKEN_PAREN_OPEN)
            {
                int depth = 1;
                for (int i = idx + 1; i < exp.Length; i++)
                {
                    string ch = exp.Substring(i, 1);
                    if (ch == TOKEN_PAREN_OPEN)
                        depth++;
                    if (ch == TOKEN_PAREN_CLOSE)
                        depth--;
                    if (depth == 0)
                        return i;
                }
                return -1;
            }
            if (exp.Substring(idx, 1) == TOKEN_PAREN_CLOSE)
            {
                int depth = 0;
                for (int i = idx - 1; i >= 0; i--)
                {
                    string ch = exp.Substring(i, 1);
                    if (ch == TOKEN_PAREN_OPEN)
                        depth--;
                    if (ch == TOKEN_PAREN_CLOSE)
                        depth++;
                    if (depth == 0)
                        return i;
                }
                return -1;
            }
            return -1;
        }

        /// <summary>
        /// Returns false only when the pair may be dropped: characters that are not a ( and ) pair
        /// count as necessary, and a pair that does not span the whole expression is removable only
        /// when another pair wraps it directly, as in ((a)).
        /// </summary>
        private bool parensNecessary(int p_open, int p_close)
        {
            if (exp.Substring(p_open, 1) != TOKEN_PAREN_OPEN || exp.Substring(p_close, 1) != TOKEN_PAREN_CLOSE)
                return true;

            if (p_open != 0 || p_close != exp.Length - 1)
            {
                if (p_open == 0 || p_close == exp.Length - 1)
                    return true;
                if (exp.Substring(p_open - 1, 1) != TOKEN_PAREN_OPEN || exp.Substring(p_close + 1, 1) != TOKEN_PAREN_CLOSE)
                    return true;
            }

            // Inside a genuine pair the depth never drops below 1, so false is returned; reaching
            // zero early means p_open closes before p_close, as in (a)&&(b), and the pair is kept.
            int depth = 1;
            for (int i = p_open + 1; i < p_close; i++)
            {
                string ch = exp.Substring(i, 1);
                if (ch == TOKEN_PAREN_OPEN)
                    depth++;
                if (ch == TOKEN_PAREN_CLOSE)
                    depth--;
                if (depth <= 0)
                    return true;
            }
            return depth <= 0;
        }

        /// <summary>
        /// The index returned by putParensAroundTokens points at the operator after any inserted (,
        /// so adding the token length resumes the search just past that operator.
        /// </summary>
        private void doAllParens(string token)
        {
            int idx = 0;
            while (idx < exp.Length && (idx = exp.IndexOf(token, idx)) != -1)
                idx = putParensAroundTokens(idx, token.Length) + token.Length;
        }

        /// <summary>
        /// Wraps the operands of the operator at idx and returns the operator's new index: idx + 1
        /// if the inserted pair was kept, idx if it was removed again.
        /// </summary>
        private int putParensAroundTokens(int idx, int token_width)
        {
            // Operand characters include ! so that a negation such as !a or !(b) stays inside the
            // operand.
            Regex operand = new Regex("[a-zA-Z0-9" + Regex.Escape(TOKEN_NOT) + "]+");

            int depth = 0;
            int left = idx;
            // Walks left from the operator; a ) raises the depth so a whole parenthesised group is
            // skipped, and the walk stops at the first non-operand character at depth zero,
            // leaving left on the first operand character, or at 0 when it reaches the start.
            while (--left > 0)
            {
                string ch = exp.Substring(left, 1);
                if (ch == TOKEN_PAREN_CLOSE)
                    depth++;
                if (!operand.IsMatch(ch) && depth <= 0)
                {
                    left++;
                    break;
                }
                if (ch == TOKEN_PAREN_OPEN)
                    depth--;
            }

            depth = 0;
            // right starts on the operator's last character and ends on the first character after
            // the right operand, or at exp.Length.
            int right = idx + token_width - 1;
            while (++right < exp.Length)
            {
                string ch = exp.Substring(right, 1);
                if (ch == TOKEN_PAREN_OPEN)
                    depth++;
                if (!operand.IsMatch(ch) && depth <= 0)
                    break;
                if (ch == TOKEN_PAREN_CLOSE)
                    depth--;
            }

            // The ) is inserted first so left, which lies before it, keeps its meaning; inserting
            // ( then moves the ) to right + 1. Example: a&&b||c at idx 1 gives left 0, right 4 and
            // (a&&b)||c, returning 2.
            exp = exp.Insert(right, TOKEN_PAREN_CLOSE);
            exp = exp.Insert(left, TOKEN_PAREN_OPEN);
            if (parensNecessary(left, right + 1))
                return idx + 1;

            // Removing ( first shifts the ) back from right + 1 to right, which is why the second
            // Remove uses right; for a&&b alone the wrap spans the whole string and is undone
            // here.
            exp = exp.Remove(left, 1);
            exp = exp.Remove(right, 1);
            return idx;
        }

        /// <summary>
        /// Replaces any earlier array stored under the same name; the dictionary keeps this array
        /// object, so later changes to it are seen by eval.
        /// </summary>
        public void setValue(string var, bool[] value)
        {
            values[var] = value;
        }

        /// <summary>
        /// Evaluates positions start to end - 1 of every signal and returns end - start results;
        /// each stored array must hold at least end elements or Array.Copy throws. Operators apply
        /// strictly left to right, with precedence coming only from the constructor's parentheses.
        /// </summary>
        public bool[] eval(int start, int end)
        {
            string token = "";
            bool haveResult = false;
            bool[] result = new bool[end - start];
            string pendingOp = "";
            bool negate = false;

            for (int i = 0; i < exp.Length; i++)
            {
                string ch = exp.Substring(i, 1);
                // Characters collect in token until it equals (, an operator, ! or a complete
                // name, and is then cleared.
                token += ch;
                if (token == TOKEN_PAREN_OPEN)
                {
                    int depth = 1;
                    int close = -1;
                    for (int j = i + 1; j < exp.Length; j++)
                    {
                        string inner = exp.Substring(j, 1);
                        if (inner == TOKEN_PAREN_OPEN)
                            depth++;
                        if (inner == TOKEN_PAREN_CLOSE)
                            depth--;
                        if (depth == 0)
                        {
                            close = j;
                            break;
                        }
                    }
                    if (close == -1)
                        throw new ArgumentException("Expression does not have balanced parentheses.");

                    // The group's content is parsed by a new instance, which reruns the
                    // constructor's rewriting, so an empty group () throws, and is evaluated
                    // against the same values.
                    BoolSignalExp sub = new BoolSignalExp(exp.Substring(i + 1, close - i - 1));
                    sub.values = values;
                    bool[] subResult = sub.eval(start, end);
                    // A pending ! applies to the whole group just read.
                    if (negate)
                    {
                        subResult = unary_op(TOKEN_NOT, subResult, start, end);
                        negate = false;
                    }
                    if (haveResult)
                    {
                        result = binary_op(pendingOp, result, subResult, start, end);
                        pendingOp = "";
                    }
                    else
                    {
                        result = subResult;
                        haveResult = true;
                    }
                    i = close;
                    token = "";
                }
                else if (token == TOKEN_OR || token == TOKEN_AND || token == TOKEN_XOR || token == TOKEN_EQUALS)
                {
                    // An operator needs a left operand and may not follow another pending
                    // operator, so a&&||b is rejected.
                    if (!haveResult)
                        throw new ArgumentException("Invalid use of binary operation - \"" + token + "\"");
                    if (pendingOp.Length > 0)
                        throw new ArgumentException("Invalid use of binary operations - \"" + pendingOp + "\" and \"" + token + "\"");
                    pendingOp = token;
                    token = "";
                }
                else if (token == TOKEN_NOT)
                {
                    // ! toggles the flag, so !!a reads as a.
                    negate = !negate;
                    token = "";
                }
                else
                {
                    // A name is complete only when the string ends or the next character is not a
                    // letter or digit, so CH10 is read whole rather than as CH1 followed by 0.
                    if (valid_var_names.IsMatch(token) &&
                        (i == exp.Length - 1 || !valid_var_names.IsMatch(exp.Substring(i + 1, 1))))
                    {
                        if (!values.ContainsKey(token))
                            throw new ArgumentException("Invalid operation");

                        bool[] varValues = new bool[end - start];
                        // Only the slice start to end - 1 is copied into a fresh array, so
                        // negation and combining below never write into the stored signal.
                        Array.Copy(values[token], start, varValues, 0, end - start);
                        if (negate)
                        {
                            varValues = unary_op(TOKEN_NOT, varValues, start, end);
                            negate = false;
                        }
                        if (haveResult)
                        {
                            result = binary_op(pendingOp, result, varValues, start, end);
                            pendingOp = "";
                        }
                        else
                        {
                            result = varValues;
                            haveResult = true;
                        }
                        token = "";
                        continue;
                    }
                    if (valid_var_names.IsMatch(ch) && token.Length > 0 && !valid_var_names.IsMatch(token))
                        throw new ArgumentException("Unknown token - \"" + token.Substring(0, token.Length - 1) + "\"");
                }
            }

            // Leftover state means the expression ended with !, with an operator, or with
            // characters that never formed a token.
            if (negate)
                throw new ArgumentException("Invalid use of token - \"!\" in expression " + exp);
            if (pendingOp.Length > 0)
                throw new ArgumentException("Hanging binary operation - \"" + pendingOp + "\" in expression " + exp);
            if (token.Length > 0)
                throw new ArgumentException("Invalid token - \"" + token + "\" in expression " + exp);

            return result;
        }

        /// <summary>
        /// Combines two arrays element by element over end - start positions; == yields true
        /// wherever both sides agree.
        /// </summary>
        private bool[] binary_op(string op, bool[] a, bool[] b, int start, int end)
        {
            bool[] result = new bool[end - start];
            if (op == TOKEN_OR)
            {
                for (int i = 0; i < end - start; i++)
                    result[i] = a[i] || b[i];
            }
            else if (op == TOKEN_AND)
            {
                for (int i = 0; i < end - start; i++)
                    result[i] = a[i] && b[i];
            }
            else if (op == TOKEN_EQUALS)
            {
                for (int i = 0; i < end - start; i++)
                    result[i] = a[i] == b[i];
            }
            else if (op == TOKEN_XOR)
            {
                for (int i = 0; i < end - start; i++)
                    result[i] = a[i] ^ b[i];
            }
            else
            {
                throw new ArgumentException("Unknown binary operator: " + op);
            }
            return result;
        }

        private bool[] unary_op(string op, bool[] a, int start, int end)
        {
            bool[] result = new bool[end - start];
            if (op == TOKEN_NOT)
            {
                for (int i = 0; i < end - start; i++)
                    result[i] = !a[i];
            }
            else
            {
                throw new ArgumentException("Unknown unary operator: " + op);
            }
            return result;
        }

        public string getExpression()
        {
            return exp;
        }

        /// <summary>
        /// Builds a truth table: 16 channels give 2^16 = 65536 inputs k, and channel ch at k is bit
        /// ch of k, so k = 5 (binary 101) sets CH0 and CH2. Results are compared with the same
        /// expression in C# operators, whose precedence (== above ^ above &amp;&amp; above ||) the
        /// rewriting mirrors; any mismatch returns false.
        /// </summary>
        public static bool test_function()
        {
            string expression = "CH0 || (CH1 && ((CH2 ^ CH4) || CH5) ^ CH6 ^ CH7) && (!(CH8 || CH9) ^ CH10) || CH11 ^ (CH12 && !CH13) || CH14 && !CH3 || (CH4&&!(((CH5)))) ^ (CH6 ^  CH7) && ((CH8 ^ CH9 && CH10 || !CH11))";
            string[] channels = new string[]
            {
                "CH0", "CH1", "CH2", "CH3", "CH4", "CH5", "CH6", "CH7",
                "CH8", "CH9", "CH10", "CH11", "CH12", "CH13", "CH14", "CH15"
            };

            BoolSignalExp signalExp = new BoolSignalExp(expression);
            int channelCount = channels.Length;
            int combinations = (int)Math.Pow(2, channelCount);
            Dictionary<string, bool[]> inputs = new Dictionary<string, bool[]>();

            for (int ch = 0; ch < channelCount; ch++)
            {
                bool[] signal = new bool[combinations];
                int bit = (int)Math.Pow(2, ch);
                for (int k = 0; k < combinations; k++)
                    signal[k] = (k & bit) > 0;
                signalExp.setValue(channels[ch], signal);
                inputs.Add(channels[ch], signal);
            }

            // Prints the rewritten expression, showing the inserted parentheses.
            Console.WriteLine(signalExp.getExpression());
            bool[] output = signalExp.eval(0, combinations - 1);

            for (int k = 0; k < output.Length; k++)
            {
                bool ch0 = inputs["CH0"][k];
                bool ch1 = inputs["CH1"][k];
                bool ch2 = inputs["CH2"][k];
                bool ch3 = inputs["CH3"][k];
                bool ch4 = inputs["CH4"][k];
                bool ch5 = inputs["CH5"][k];
                bool ch6 = inputs["CH6"][k];
                bool ch7 = inputs["CH7"][k];
                bool ch8 = inputs["CH8"][k];
                bool ch9 = inputs["CH9"][k];
                bool ch10 = inputs["CH10"][k];
                bool ch11 = inputs["CH11"][k];
                bool ch12 = inputs["CH12"][k];
                bool ch13 = inputs["CH13"][k];
                bool ch14 = inputs["CH14"][k];

                bool expected = ch0 || (ch1 && ((ch2 ^ ch4) || ch5) ^ ch6 ^ ch7) && (!(ch8 || ch9) ^ ch10)
                    || ch11 ^ (ch12 && !ch13) || ch14 && !ch3
                    || (ch4 && !ch5) ^ (ch6 ^ ch7) && ((ch8 ^ ch9 && ch10 || !ch11));

                if (output[k] != expected)
                    return false;
            }
            return true;
        }
    }
}
