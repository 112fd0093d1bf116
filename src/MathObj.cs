namespace MathParserDataStructures
{
    /// <summary>
    /// The second evaluator name the code uses; it hands on to DalviVik.SimpleParser.
    /// </summary>
    public class MathObj
    {
        public double Evaluate(string expression)
        {
            return new DalviVik.SimpleParser().Evaluate(expression);
        }
    }
}
