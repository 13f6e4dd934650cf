/*
 * Checks that the document generator factory picks the right generator for each mail file type and
 * that the generated content matches the expected text. A letter description becomes an XML
 * document declared as windows-1251 with the file content wrapped in a small body. A plain letter
 * goes through the common generator, comes out as the content itself, and carries content type
 * "plain1251".
 */
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DocumentGenerators;
using EdoHandler.MessageHandler.Models.Unformal;
using EdoHandler.MessageHandler.Preparer.DocumentGenerators;
using Microsoft.Extensions.DependencyInjection;
using NUnit.Framework;
using ZalneTro.Abstractions.Container.PackageDescription;
using WebModuleSystem.UnitTests.Base;
using ZalneTro.Departments.CYROVEL.DocFlow.LetterRespondent;

namespace WebModuleSystem.UnitTests.Services;

internal class UnformalContainerBuilderTest : BaseInitRegulation
{
  [Test]
  public async Task TestDocumentGeneratoy()
  {
    await ScopedServiceProvider(
      async (provider) =>
      {
        var factory = provider.GetService<IDocumentGeneratorFactory>();
        var mailFile = new MailFile
        {
          DocumentType = DocumentType.LetterDescription,
          FileContent = "LetterDescription"
        };
        var generator = factory.GetGenerator(mailFile.DocumentType);
        Assert.IsTrue(generator is LetterDescriptionDocumentGenerator);
        var doc = generator.CreateDocument(mailFile);

        Assert.IsNotNull(doc);
        Assert.AreEqual(doc.ContentType, "xml");

        var result =  $"<?xml version=\"1.0\" encoding=\"windows-1251\"?><описание><тема>{mailFile.FileContent}</тема></описание>";

        CheckContent(doc.Content, result);

        mailFile = new MailFile
        {
          DocumentType = DocumentType.Letter,
          FileContent = "Letter"
        };

        generator = factory.GetGenerator(mailFile.DocumentType);
        Assert.IsTrue(generator is CommonDocumentGenerator);

        doc = generator.CreateDocument(mailFile);

        Assert.IsNotNull(doc);
        Assert.AreEqual(doc.ContentType, "plain1251");


        CheckContent(doc.Content, mailFile.FileContent);
      });
  }

  private void CheckContent(Stream content, string expResult)
  {
    // BinaryReader disposes the stream it wraps, so doc.Content is closed once this returns. All
    // Length bytes are read in one call.
    using (var reader = new BinaryReader(content))
    {
      var docContent = Encoding.GetEncoding("windows-1251")
        .GetString(reader.ReadBytes((int)content.Length));


      // Newlines are stripped and each pair of spaces removed, so indentation in generated XML is
      // ignored. Four leading spaces vanish, while the single space in "xml version" stays.
      Assert.AreEqual(expResult, docContent.Replace("\n", "").Replace("\r", "").Replace("  ", ""));
    }
  }

}
