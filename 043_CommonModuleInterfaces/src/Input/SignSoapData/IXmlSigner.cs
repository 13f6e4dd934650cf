/*
 * Contract describing one XML signer by thumb, actor and id.
 */
namespace CommonModule.Interfaces.Input.SignSoapData
{
    public interface IXmlSigner
    {
        string Thumb { get; set; }
        string Actor { get; set; }
        string Id { get; set; }
    }
}
