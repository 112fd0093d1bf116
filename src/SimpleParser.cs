/*
 * Evaluates an expression by recursive descent: Sum calls Product, Product calls Unary, Unary
 * calls Primary, and Primary calls Sum again for a parenthesised part. All levels share one
 * position index passed by ref, and each moves it past what it consumed. Next skips white space
 * before every look at a character. Evaluate then rejects any text left unread.
 */
using System;
using System.Globalization;

namespace DalviVik
{
    /// <summary>
    /// Evaluates arithmetic: numbers with '.' as the decimal point (and an optional exponent),
    /// + - * / ^ (right-associative, above unary minus, so -2^2 is -4), unary minus and
    /// parentheses. Anything else throws ParserException. No shared state between calls.
    /// </summary>
    public class SimpleParser
    {
        public double Evaluate(string expression)
        {
            int pos = 0;
            double v = Sum(expression, ref pos);
            // Sum stops at the first character it cannot use, so "2)" returns with pos at ')' and
            // throws here.
            if (pos < expression.Length) throw new ParserException("Beklenmeyen karakter: " + expression[pos]);
            return v;
        }

        private static double Sum(string s, ref int p)
        {
            double v = Product(s, ref p);
            while (true)
            {
                char c = Next(s, ref p);
                // The loop makes + and - left-associative: "8-3-2" gives (8-3)-2 = 3.
                if (c == '+') { p++; v += Product(s, ref p); }
                else if (c == '-') { p++; v -= Product(s, ref p); }
                else return v;
            }
        }

        private static double Product(string s, ref int p)
        {
            double v = Unary(s, ref p);
            while (true)
            {
                char c = Next(s, ref p);
                // Division is on doubles, so 1/0 gives infinity instead of throwing.
                if (c == '*') { p++; v *= Unary(s, ref p); }
                else if (c == '/') { p++; v /= Unary(s, ref p); }
                else return v;
            }
        }

        private static double Unary(string s, ref int p)
        {
            char c = Next(s, ref p);
            if (c == '-') { p++; return -Unary(s, ref p); }
            if (c == '+') { p++; return Unary(s, ref p); }
            double v = Primary(s, ref p);
            // The exponent is read by Unary rather than Primary, so "2^-1" gives 0.5 and "2^3^2"
            // gives 2^9 = 512.
            if (Next(s, ref p) == '^') { p++; v = Math.Pow(v, Unary(s, ref p)); }
            return v;
        }

        private static double Primary(string s, ref int p)
        {
            char c = Next(s, ref p);
            if (c == '(')
            {
                p++;
                double v = Sum(s, ref p);
                if (Next(s, ref p) != ')') throw new ParserException("')' eksik");
                p++;
                return v;
            }
            int start = p;
            while (p < s.Length && (char.IsDigit(s[p]) || s[p] == '.')) p++;
            if (p > start && p < s.Length && (s[p] == 'e' || s[p] == 'E'))
            {
                p++;
                if (p < s.Length && (s[p] == '+' || s[p] == '-')) p++;
                while (p < s.Length && char.IsDigit(s[p])) p++;
            }
            double d;
            // An empty span, as in "2*" or a letter, or a malformed one such as "1.2.3" fails
            // TryParse and throws.
            if (!double.TryParse(s.Substring(start, p - start), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                throw new ParserException("Sayı bekleniyordu: " + s.Substring(start));
            return d;
        }

        // Skips white space and returns the next character, or '\0' at the end.
        private static char Next(string s, ref int p)
        {
            while (p < s.Length && char.IsWhiteSpace(s[p])) p++;
            // '\0' matches no operator, so every loop returns at the end of the text.
            return p < s.Length ? s[p] : '\0';
        }
    }
}
