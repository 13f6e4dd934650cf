/*
 * Checks every entry of ContainerCreator.Containers. For each transaction key it compares the
 * trailing digit of the mapped file name with that transaction's code. It then loads the container
 * for the key and asserts that the package reports the same transaction type.
 */
using Microsoft.Extensions.DependencyInjection;
using NUnit.Framework;
using System;
using System.IO;
using System.Threading.Tasks;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Extensions.Regulations;
using WebModuleSystem.UnitTests.Base;

namespace WebModuleSystem.UnitTests.Services
{
    internal class ContainerCreatorTest : BaseInitRegulation
    {
        [Test]
        public async Task CreateContainerAsyncTest()
        {
            foreach (var transaction in ContainerCreator.Containers.Keys)
            {
                await ScopedServiceProvider(async (provider) =>
                {
                    string pathToContainer = ContainerCreator.Containers[transaction];
                    var fileName = Path.GetFileNameWithoutExtension(pathToContainer);
                    // Only the last character of the name without extension is parsed, so a name
                    // ending in "_1_5" gives 5. A non-digit last character makes int.Parse throw
                    // and fail the test, and a code of two or more digits can never match.
                    int transactionCode = int.Parse(fileName.Substring(fileName.Length - 1));
                    if (transactionCode != transaction.GetCode())
                    {
                        Assert.Fail("Не соответствует транзакция коду в Containers");
                    }

                    IContainer container = await ContainerCreator.GetContainerAsync(provider, transaction);
                    Assert.IsTrue(transaction == container.Package.TransactionType, 
                        "Транзакция в ContainerCreator.Containers не соответствует транзакции в контейнере");
                });
            }

        }
    }
}
