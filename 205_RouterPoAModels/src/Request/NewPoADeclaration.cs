namespace Router.PoA.Models.Request
{
    /// <summary>
    /// Body of api/poa/create: the principal and the representative by their ids in the PoA database, the
    /// representative's responsible person (optional), number, dates as dd.MM.yyyy and the tax office's code.
    /// </summary>
    public class NewPoADeclaration
    {
        public string Number { get; set; }

        public string CreatedAt { get; set; }

        public string UseBefore { get; set; }

        public string From { get; set; }

        public string To { get; set; }

        public string ResponsiblePerson { get; set; }

        public string NumberIFns { get; set; }
    }
}
