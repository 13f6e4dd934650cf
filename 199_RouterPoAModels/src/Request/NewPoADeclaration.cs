namespace Router.PoA.Models.Request
{
    /// <summary>
    /// Новая доверенность, присланная страницей: доверитель и представитель по id, даты в виде dd.MM.yyyy.
    /// </summary>
    public class NewPoADeclaration
    {
        public string Number { get; set; }

        public string From { get; set; }

        public string To { get; set; }

        public string ResponsiblePerson { get; set; }

        public string NumberIFns { get; set; }

        public string CreatedAt { get; set; }

        public string UseBefore { get; set; }
    }
}
