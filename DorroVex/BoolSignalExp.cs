using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace DorroVex
{
    /// <summary>
    /// Parses the expression once in the constructor, adding parentheses so that == binds tightest,
    /// then ^, then &amp;&amp;, then ||. It then evaluates sample by sample over channel arrays
    /// given through setValue.
    /// </summary>
    public class BoolSignalExp
    {
        private const string TOKEN_OR = "||";
        private const string TOKEN_AND = "&&";
        private const string TOKEN_EQUALS = "==";
        private const string TOKEN_XOR = "^";
        private const string TOKEN_NOT = "!";

        private const string TOKEN_PAREN_OPEN = "(";
        private const string TOKEN_PAREN_CLOSE = ")";

        private string exp;
        private Dictionary<string, bool[]> values;
        private static Regex valid_var_names = new Regex("[a-zA-Z0-9]+");

        public BoolSignalExp(string e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("Please enter a string expression.");
            }

            //Remove all whitespace.
            Regex whitespace = new Regex(@"\s+");
            // Whitespace is dropped before any other step, so "CH 1" and "CH1" name the same
            // channel, and all index arithmetic below works on the compacted string.
            this.exp = whitespace.Replace(e, "");

            //Check if there's anything left.
            if (this.exp.Length <= 0)
            {
                throw new ArgumentException("Please enter a non-empty string.");
            }

            //Do all parenthesis before evaluating the binary operators.
            //This makes the order of precedence right:
            //e.g. CH0 || CH1 == CH3 ^ CH4 || CH2 && CH6 ---> ((CH0) || ((CH1) == ((CH3) ^ (CH4)))) || ((CH2) && (CH6))
            this.doAllParens(TOKEN_EQUALS);
            // Each pass wraps both operands of every occurrence of one operator, and == is wrapped
            // first so its groups become single operands for the ^ and && passes. || gets no pass:
            // eval applies operators strictly left to right, so whatever stays unwrapped is
            // evaluated as a left-to-right chain.
            this.doAllParens(TOKEN_XOR);
            this.doAllParens(TOKEN_AND);

            //Check we haven't introduced useless parens.
            for (int i = 0; i < this.exp.Length; i++)
            {
                string bit = this.exp.Substring(i, 1);
                if (bit.Equals(TOKEN_PAREN_OPEN) || bit.Equals(TOKEN_PAREN_CLOSE))
                {
                    // For an opening paren the partner lies to its right; -1 means none was found
                    // and the expression is rejected.
                    int match = this.findMatchingParen(i);

                    if (match == -1)
                    {
                        throw new ArgumentException("Expression does not have balanced parentheses.");
                    }
                    else if (bit.Equals(TOKEN_PAREN_OPEN) && !parensNecessary(i, match))
                    {
                        //i and match represent useless parens: remove them.
                        //Removing match so we don't disrupt the order.
                        this.exp = this.exp.Remove(match, 1);
                        // match is greater than i here, so deleting it first leaves i pointing at
                        // the same character.
                        this.exp = this.exp.Remove(i, 1);
                        // The character after the deleted paren has slid into index i; stepping
                        // back makes the loop's i++ examine it.
                        i -= 1;
                    }
                }
            }

            //Initalize the values of each variable. Encapsule into an array.
            this.values = new Dictionary<string, bool[]>();
        }

        //Given the index of a "(" or ")" token, find index of the matching one.
        //-1 if this is not a parentheses or the parens are invalid.
        private int findMatchingParen(int idx)
        {
            if (this.exp.Substring(idx, 1).Equals(TOKEN_PAREN_OPEN))
            {
                // count starts at 1 for the paren at idx, and the first position where it drops to
                // 0 is the partner, e.g. "(a(b))" from 0 gives 5.
                int i = idx + 1;
                int count = 1;

                while (i < this.exp.Length)
                {
                    string bit = this.exp.Substring(i, 1);
                    if (bit.Equals(TOKEN_PAREN_OPEN))
                    {
                        count += 1;
                    }
                    if (bit.Equals(TOKEN_PAREN_CLOSE))
                    {
                        count -= 1;
                    }
                    if (count == 0)
                    {
                        return i;
                    }
                    i++;
                }

                return -1;
            }
            else if (this.exp.Substring(idx, 1).Equals(TOKEN_PAREN_CLOSE))
            {
                int i = idx - 1;
                int count = 0;

                while (i >= 0)
                {
                    string bit = this.exp.Substring(i, 1);
                    if (bit.Equals(TOKEN_PAREN_OPEN))
                    {
                        count -= 1;
                    }
                    if (bit.Equals(TOKEN_PAREN_CLOSE))
                    {
                        count += 1;
                    }
                    if (count == 0)
                    {
                        return i;
                    }
                    i--;
                }

                return -1;
            }
            else
            {
                return -1;
            }
        }

        //Checks whether the two parens are necessary to exist in order to maintain order of precedence in this.exp.
        private bool parensNecessary(int p_open, int p_close)
        {
            //Sanity check
            if (!this.exp.Substring(p_open, 1).Equals(TOKEN_PAREN_OPEN) || !this.exp.Substring(p_close, 1).Equals(TOKEN_PAREN_CLOSE))
            {
                // Positions that are not an opening and a closing paren are reported as necessary,
                // so callers never delete them.
                return true;
            }

            // A pair is redundant only if it wraps the whole string or sits directly inside
            // another pair, as the inner pair of "((a))". Any other pair touching one end of the
            // string is kept.
            bool ends_at_string_bounds = (p_open == 0 && p_close == this.exp.Length - 1);
            bool starts_at_string_bounds = (p_open == 0 || p_close == this.exp.Length - 1);

            if (!ends_at_string_bounds)
            {
                if (starts_at_string_bounds)
                {
                    return true;
                }
                if (!(this.exp.Substring(p_open - 1, 1).Equals(TOKEN_PAREN_OPEN) && this.exp.Substring(p_close + 1, 1).Equals(TOKEN_PAREN_CLOSE)))
                {
                    return true;
                }
            }


            // The opening paren must also really pair with p_close. If its depth reaches 0
            // earlier, as in "(a)&&(b)", the two parens belong to different groups and both stay.
            int count = 1;
            for (int i = p_open + 1; i < p_close; i++)
            {
                string bit = this.exp.Substring(i, 1);
                if (bit.Equals(TOKEN_PAREN_OPEN))
                {
                    count += 1;
                }
                if (bit.Equals(TOKEN_PAREN_CLOSE))
                {
                    count -= 1;
                }

                //As soon as the above becomes negative, we must have encountered a TOKEN_PAREN_CLOSE that
                //closes a parenthesis that we just appeared after in the string.
                if (count <= 0)
                {
                    return true;
                }
            }

            // Reaching p_close still at depth 1 means they are one pair whose removal changes
            // nothing, so false.
            return (count <= 0);
        }

        //Mixed feelings on Regex. On one hand, it's compact text. On the other hand,
        //Microsoft says it's a high-latency operation...do we care about performance here?
        //Leaning towards don't care, although technically could be faster or slower than
        //my home-brew implementation.
        private void doAllParens(string token)
        {
            //Iteration i does not interact with i-1 or i+1's parens, since
            //they're represented by 1 character tokens in the string.
            int start = 0;

            int idx;

            while (start < this.exp.Length)
            {
                // IndexOf looks at or after start, and start always moves past the operator just
                // handled, so each occurrence is visited once and the loop ends.
                if ((idx = this.exp.IndexOf(token, start)) == -1)
                {
                    break;
                }

                //Continue from after the tokens we put parens around, in the case that a string is put in series
                //with multiple strings, e.g. CH0 is in 000000 (CH0) ^ CH1 ^ CH2 becomes ((CH0) ^ (CH1)) ^ (CH2).
                //The changes made by putParensAroundTokens does not interact with this loop unless it's 
                //look at the parens characters, which have already been checked.
                start = this.putParensAroundTokens(idx, token.Length) + token.Length;
            }
        }

        //Attempt to put parentheses around the token in the string at index idx.
        //Checks if we actually need to do that first. Returns index where we search next to avoid
        //reaching "two steps ahead" of where we last modified the string.
        private int putParensAroundTokens(int idx, int token_width)
        {
            //Special cases: first parse backwards until we hit the beginning of the string,
            //or until count = 0 and we hit a valid variable name.
            //Subsequently, check from idx onwards.
            Regex valid_bit = new Regex("[a-zA-Z0-9" + Regex.Escape(TOKEN_NOT) + "]+");
            // Backward scan over the left operand: letters, digits, ! and balanced parenthesized
            // groups. The first other character at depth 0 ends it, and p_open_offset moves to
            // just after that character. Index 0 is never tested, so an operand reaching the start
            // begins at 0.
            int count = 0;

            int p_open_offset = idx;
            while ((--p_open_offset) > 0)
            {
                string bit = this.exp.Substring(p_open_offset, 1);
                if (bit.Equals(TOKEN_PAREN_CLOSE))
                {
                    count++;
                }
                if (!valid_bit.IsMatch(bit) && count <= 0)
                {
                    ++p_open_offset;
                    break;
                }
                if (bit.Equals(TOKEN_PAREN_OPEN))
                {
                    count--;
                }
            }

            count = 0;
            // The forward scan mirrors it, starting right after the operator. A ")" at depth 0
            // closes an enclosing group and ends the operand, and running off the end leaves
            // p_close_offset at the string length.
            int p_close_offset = idx + token_width - 1;
            while ((++p_close_offset) < this.exp.Length)
            {
                string bit = this.exp.Substring(p_close_offset, 1);
                if (bit.Contains(TOKEN_PAREN_OPEN))
                {
                    count++;
                }
                if (!valid_bit.IsMatch(bit) && count <= 0)
                {
                    break;
                }
                if (bit.Contains(TOKEN_PAREN_CLOSE))
                {
                    count--;
                }
            }

            //Put parentheses around the stuff and recheck. 
            this.exp = this.exp.Insert(p_close_offset, TOKEN_PAREN_CLOSE);
            // The later index is inserted first so p_open_offset stays valid; afterwards the new
            // ")" sits at p_close_offset + 1. Example: "a||b^c" with ^ at 4 becomes "a||(b^c)",
            // pair at 3 and 7.
            this.exp = this.exp.Insert(p_open_offset, TOKEN_PAREN_OPEN);

            // The inserted "(" shifted the operator one place right, so idx + 1 is its new index
            // and the caller resumes just after it.
            if (this.parensNecessary(p_open_offset, p_close_offset + 1))
            {
                //Move one character forward in the string.
                return (idx + 1);
            }
            else
            {
                // Removing "(" first moves ")" back to p_close_offset. Wrapping a whole string, as
                // "a^b" into "(a^b)", is undone here, and idx still indexes the operator.
                this.exp = this.exp.Remove(p_open_offset, 1);
                this.exp = this.exp.Remove(p_close_offset, 1);
                return idx;
            }
        }

        /// <summary>
        /// Replaces any array set earlier for this name. Names match case-sensitively, and the
        /// array needs at least as many samples as the end passed to eval.
        /// </summary>
        public void setValue(string var, bool[] value)
        {
            this.values[var] = value;
        }

        //Evaluate the expression. We eval each parentheses as soon as we see one, since
        //we already know the order of precedence from the constructor.
        public bool[] eval(int start, int end)
        {
            // Each operator is applied as soon as its right operand completes, with no precedence
            // of its own, so correct grouping relies on the parentheses added by the constructor.
            // end is exclusive: the result holds end - start samples, and index 0 is sample start.
            int i = 0;
            string sum = "";
            bool started = false;
            bool[] evaled = new bool[end - start];
            string binary_op = "";
            bool not = false;

            for (; i < this.exp.Length; i++)
            {
                string bit = this.exp.Substring(i, 1);
                // sum collects characters until they form a token. A lone "|", "&" or "=" waits
                // for its second character, so "a&&b" yields a, &&, b.
                sum += bit;

                //Check if we hit an ( ...
                if (sum.Equals(TOKEN_PAREN_OPEN))
                {
                    //If we hit an open paren, find the close paren, and parse the expression in between.
                    //Check for balanced parens.
                    int paren_count = 1;
                    int close_paren = -1;
                    for (int j = i + 1; j < this.exp.Length; j++)
                    {
                        string jbit = this.exp.Substring(j, 1);
                        if (jbit.Equals(TOKEN_PAREN_OPEN))
                        {
                            paren_count += 1;
                        }
                        if (jbit.Equals(TOKEN_PAREN_CLOSE))
                        {
                            paren_count -= 1;
                        }
                        if (paren_count == 0)
                        {
                            close_paren = j;
                            break;
                        }
                    }
                    if (close_paren == -1)
                    {
                        throw new ArgumentException("Expression does not have balanced parentheses.");
                    }

                    //We might sneak these into the same loop, but let's make this easier to read for now.
                    int length = close_paren - i - 1;
                    string substr = this.exp.Substring(i + 1, length);
                    // The group is parsed and evaluated as its own expression. The initializer
                    // runs after that constructor, so the child reads this instance's variable
                    // dictionary rather than its own empty one.
                    bool[] eval_substr = new BoolSignalExp(substr) { values = this.values }.eval(start, end);
                    if (not)
                    {
                        //Execute the not operation first.
                        eval_substr = this.unary_op(TOKEN_NOT, eval_substr, 0, end - start);
                        not = false;
                    }
                    if (started)
                    {
                        evaled = this.binary_op(binary_op, evaled, eval_substr, 0, end - start);
                        binary_op = "";
                    }
                    else
                    {
                        //This is the first evaluated predicate in the set.
                        evaled = eval_substr;
                        started = true;
                    }

                    // Jump to the closing paren; the loop's i++ resumes after it.
                    i = close_paren;
                    sum = "";
                }
                else if (sum.Equals(TOKEN_OR) || sum.Equals(TOKEN_AND) || sum.Equals(TOKEN_OR) || sum.Equals(TOKEN_XOR) || sum.Equals(TOKEN_EQUALS))
                {
                    if (!started)
                    {
                        throw new ArgumentException("Invalid use of binary operation - \"" + sum + "\"");
                    }
                    if (binary_op.Length > 0)
                    {
                        throw new ArgumentException("Invalid use of binary operations - \"" + binary_op + "\" and \"" + sum + "\"");
                    }

                    binary_op = sum;
                    sum = "";
                }
                else if (sum.Equals(TOKEN_NOT))
                {
                    //Only one ! at a time, please.
                    not = !not;
                    sum = "";
                }
                else
                {
                    //Check if valid variable name and substring of variable name.
                    if (valid_var_names.IsMatch(sum))
                    {
                        //Also check to make sure we're not in the middle of parsing a biger one.
                        if (i == this.exp.Length - 1 || !valid_var_names.IsMatch(this.exp.Substring(i + 1, 1)))
                        {
                            //i+1 also makes sure we're not at the end of the string.
                            if (!this.values.ContainsKey(sum))
                            {
                                // Every name in the expression must have been given an array
                                // through setValue before eval.
                                throw new ArgumentException("Invalid operation");
                            }

                            //We are definitely in the middle of a token.
                            bool[] evaled_variable = this.values[sum].Skip(start).Take(end - start).ToArray();
                            if (not)
                            {
                                //Execute the not operation first.
                                evaled_variable = this.unary_op(TOKEN_NOT, evaled_variable, 0, end - start);
                                not = false;
                            }
                            // For a first operand without !, evaled becomes a copy of the
                            // requested samples of the array that was passed to setValue.
                            if (started)
                            {
                                evaled = this.binary_op(binary_op, evaled, evaled_variable, 0, end - start);
                                binary_op = "";
                            }
                            else
                            {
                                //This is the first evaluated predicate in the set.
                                evaled = evaled_variable;
                                started = true;
                            }

                            //Also show that we're maybe starting a new token by resetting sum.
                            sum = "";
                            continue;
                        }
                    }

                    //Because of the above conditional, the below should recognize the end of a token.
                    if (valid_var_names.IsMatch(bit))
                    {
                        if (sum.Length > 0 && !valid_var_names.IsMatch(sum))
                        {
                            //Because of the while loop, should trigger an error in this case.
                            throw new ArgumentException("Unknown token - \"" + sum.Substring(0, sum.Length - 1) + "\"");
                        }
                    }
                }
            }

            //Check that there are no signs of trouble.
            if (not)
            {
                // A trailing !, a trailing operator or leftover characters such as a single "|"
                // mean the expression ended mid-token.
                throw new ArgumentException("Invalid use of token - \"" + TOKEN_NOT + "\" in expression " + this.exp);
            }
            if (binary_op.Length > 0)
            {
                throw new ArgumentException("Hanging binary operation - \"" + binary_op + "\" in expression " + this.exp);
            }
            if (sum.Length > 0)
            {
                throw new ArgumentException("Invalid token - \"" + sum + "\" in expression " + this.exp);
            }

            return evaled;
        }

        //For binary ops, since parentheses are treated as binary predicates, evaluate them in order.
        //Each char is treated as a bool, 1 or 0, so the ! function will work on any arbitrary segment of
        //the boolean signal.
        private bool[] binary_op(string op, bool[] a, bool[] b, int start, int end)
        {
            // a and b are read at absolute sample indexes start to end - 1, so both need at least
            // end entries. The result is shifted to begin at 0.
            bool[] ans = new bool[end - start];

            if (op.Equals(TOKEN_OR))
            {
                for (int i = start; i < end; i++)
                {
                    ans[i - start] = a[i] || b[i];
                }
            }
            else if (op.Equals(TOKEN_AND))
            {
                for (int i = start; i < end; i++)
                {
                    ans[i - start] = a[i] && b[i];
                }
            }
            else if (op.Equals(TOKEN_EQUALS))
            {
                for (int i = start; i < end; i++)
                {
                    ans[i - start] = (a[i] == b[i]);
                }
            }
            else if (op.Equals(TOKEN_XOR))
            {
                for (int i = start; i < end; i++)
                {
                    ans[i - start] = (a[i] ^ b[i]);
                }
            }
            else
            {
                throw new ArgumentException("Unknown binary operator: " + op);
            }

            return ans;
        }

        private bool[] unary_op(string op, bool[] a, int start, int end)
        {
            // Same indexing as binary_op: a is read from start to end - 1, and the result begins
            // at 0.
            bool[] ans = new bool[end - start];

            if (op.Equals(TOKEN_NOT))
            {
                for (int i = start; i < end; i++)
                {
                    ans[i - start] = !a[i];
                }
            }
            else
            {
                throw new ArgumentException("Unknown unary operator: " + op);
            }

            return ans;
        }

        public string getExpression()
        {
            return this.exp;
        }

        //Ugly test function for assignment asking to prove correctness.
        public static bool test_function()
        {
            string BITfile = "CH0 || (CH1 && ((CH2 ^ CH4) || CH5) ^ CH6 ^ CH7) && (!(CH8 || CH9) ^ CH10) || CH11 ^ (CH12 && !CH13) || CH14 && !CH3 || (CH4&&!(((CH5)))) ^ (CH6 ^  CH7) && ((CH8 ^ CH9 && CH10 || !CH11))";
            string[] channels = new string[] { "CH0", "CH1", "CH2", "CH3", "CH4", "CH5", "CH6", "CH7", "CH8", "CH9", "CH10", "CH11", "CH12", "CH13", "CH14", "CH15" };

            BoolSignalExp bse = new BoolSignalExp(BITfile);
            int depth = channels.Length;
            // 16 channels give 2^16 = 65536 samples. Channel i is bit i of the sample index, so
            // each input combination occurs once, e.g. sample 5 has CH0 and CH2 true.
            int channel_length = (int)Math.Pow(2, depth);
            
            Dictionary<string, bool[]> vars = new Dictionary<string, bool[]>();
            //Emulate how the outer level algorith will parse channels.
            for (int i = 0; i < depth; i++)
            {
                bool[] current_channel = new bool[channel_length];
                int j = (int)Math.Pow(2, i);
                for (int k = 0; k < channel_length; k++)
                {
                    current_channel[k] = ((k & j) > 0);
                }

                bse.setValue(channels[i], current_channel);
                vars.Add(channels[i], current_channel);
            }

            Console.WriteLine(bse.getExpression());

            //Use C's true and false for evaluating CH0's value based on the other 
            //channels at each area in the buffer that we care about because I'm 
            //lazy and would have to do a lot of work to otherwise check whether 
            //the algorithm was correct for each time instant T based on the BITfile above.
            bool[] eval = bse.eval(0, channel_length - 1);
            for (int i = 0; i < eval.Length; i++)
            {
                bool CH0 = vars["CH0"][i];
                bool CH1 = vars["CH1"][i];
                bool CH2 = vars["CH2"][i];
                bool CH3 = vars["CH3"][i];
                bool CH4 = vars["CH4"][i];
                bool CH5 = vars["CH5"][i];
                bool CH6 = vars["CH6"][i];
                bool CH7 = vars["CH7"][i];
                bool CH8 = vars["CH8"][i];
                bool CH9 = vars["CH9"][i];
                bool CH10 = vars["CH10"][i];
                bool CH11 = vars["CH11"][i];
                bool CH12 = vars["CH12"][i];
                bool CH13 = vars["CH13"][i];
                bool CH14 = vars["CH14"][i];
                bool CH15 = vars["CH15"][i];

                // C# gives ==, ^, && and || the same relative precedence as the constructor's
                // passes, so the reference can be written as plain C#.
                bool real = CH0 || 
                    (CH1 && !!((((CH2 ^ CH4) || CH5) ^ CH6 ^ CH7) && 
                    (!(CH8 || CH9) ^ CH10))) || //Holy mother of Moses.
                    CH11 ^ (CH12 && !CH13) || 
                    CH14 && !CH3 || 
                    (CH4 && !((CH5))) ^ (CH6 ^ CH7) && 
                    ((CH8 ^ CH9 && CH10 || !CH11));


                if (!eval[i].Equals(real))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
