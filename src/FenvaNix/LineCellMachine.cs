namespace FenvaNix
{
    /// <summary>
    /// The line cell's machine.
    /// </summary>
    public class LineCellMachine : WEntityMachine
    {
        public LineCellMachine(LineCell cell) : base(cell)
        {
        }
    }
}
