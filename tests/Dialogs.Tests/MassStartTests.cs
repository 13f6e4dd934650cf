/*
 * Runs the mass start's non-public model builder by reflection over three organisations and checks
 * the list of requests it builds. It then sends one request through the host callback. Each test
 * writes the operator file next to the running executable before building, because the operator
 * number expected in every request comes from it. The finally block deletes that file and any file
 * the callback received.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using DossierInterfaces;
using NUnit.Framework;
using PFR_EmplHistory;
using PFR_EmplHistoryView.MassSend.Model.Interfaces;

namespace Dialogs.Tests
{
    /// <summary>
    /// The mass start (EmplHistoryStartup.d) up to its window: the requests it builds from the host's organisations,
    /// with the operator from OperatorInfo.xml beside the running executable, and one of them sent to the host.
    /// </summary>
    public class MassStartTests
    {
        [Test]
        public void MassStart_BuildsOneRequestPerOrganisationAndRegistrationNumber()
        {
            // The file goes beside the test host's executable rather than into a temporary folder,
            // because the startup parameters carry no path to it.
            var operatorFile = OperatorFile.Write(Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName));
            // Collects each path and login object the callback receives, so the send can be
            // checked and the written files removed in finally.
            var sent = new List<(string Path, IAuthByLoginParam Auth)>();
            try
            {
                var ul = new Organization
                {
                    Inn = "7705000001", Kpp = "770501001", ShortCompanyName = "ООО \"Ромашка\"", MailingAddress = "ul@example.ru", Password = "p1",
                    RnsList = new[] { "087-005-000001", "087-005-000002" }, Fio = new Person { LastName = "Петров", FirstName = "Пётр" }
                };
                var ip = new Organization
                {
                    Inn = "770500000012", Snils = "112-233-445 95", MailingAddress = "ip@example.ru", Password = "p2",
                    RnsList = new[] { "087-006-000003" }, Fio = new Person { LastName = "Иванов", FirstName = "Иван" }
                };
                // This organisation has no registration numbers and should add no request. Three
                // items are expected: two from the first organisation's numbers and one from the
                // second's.
                var none = new Organization { Inn = "7705000009", RnsList = Array.Empty<string>() };
                var parametrs = new StartupParametrs { OrganizationsParametrs = new[] { ul, ip, none }, Callback = (path, auth) => sent.Add((path, auth)) };

                // The builder is a non-public instance method looked up by name. If it is renamed,
                // GetMethod returns null and the Invoke call below throws.
                var build = typeof(EmplHistoryStartup).GetMethod("GetConstructedZpedModel", BindingFlags.NonPublic | BindingFlags.Instance);
                // The startup object is created with a zero handle and only serves as the instance
                // the builder runs on.
                var model = (IZpedModel)build.Invoke(new EmplHistoryStartup(IntPtr.Zero), new object[] { parametrs });

                Assert.That(model.Items.Select(q => q.Zped.Rns), Is.EqualTo(new[] { "087-005-000001", "087-005-000002", "087-006-000003" }));
                // IsUl is expected true for both numbers of the first organisation and false for
                // the organisation with a twelve-digit INN and a SNILS.
                Assert.That(model.Items.Select(q => q.Zped.IsUl), Is.EqualTo(new[] { true, true, false }));
                Assert.That(model.Items[2].Zped.Insurant.PolicyholderIp.Fio.LastName, Is.EqualTo("Иванов"));
                Assert.That(model.Items.Select(q => q.Zped.Operator.GetNumber).Distinct(), Is.EqualTo(new[] { "087-001-000001" }));
                // Each request's login pair is the organisation's mailing address and password,
                // repeated for each of its registration numbers.
                Assert.That(model.Items.Select(q => q.AuthParam.Login + "/" + q.AuthParam.Password),
                    Is.EqualTo(new[] { "ul@example.ru/p1", "ul@example.ru/p1", "ip@example.ru/p2" }));

                // Send must return true and pass the callback the written file's path together
                // with the very login object the item holds.
                Assert.That(model.Send(model.Items[2]), Is.True);
                Assert.That(sent.Single().Auth, Is.SameAs(model.Items[2].AuthParam));
                StringAssert.StartsWith("ПФР_087-006-000003_087006_ЗПЭД_", Path.GetFileName(sent[0].Path));
                XNamespace zped = "http://пф.рф/ЗПЭД/2020-02-11";
                // The sent file must contain a sole-trader policyholder element, which matches the
                // third item.
                Assert.That(XDocument.Load(sent[0].Path).Root.Element(zped + "ЗПЭД").Element(zped + "Страхователь").Element(zped + "ИП"), Is.Not.Null);
            }
            finally
            {
                File.Delete(operatorFile);
                sent.ForEach(q => File.Delete(q.Path));
            }
        }

        [Test]
        public void MassStart_BuildsARequestForAnIpWithoutAPersonName()
        {
            var operatorFile = OperatorFile.Write(Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName));
            try
            {
                // Fio is left null here, and the built request is still expected to carry an empty
                // last name.
                var ip = new Organization { Inn = "770500000012", Snils = "112-233-445 95", MailingAddress = "ip@example.ru", Password = "p2", RnsList = new[] { "087-006-000003" } };
                var parametrs = new StartupParametrs { OrganizationsParametrs = new[] { ip }, Callback = (path, auth) => { } };

                var build = typeof(EmplHistoryStartup).GetMethod("GetConstructedZpedModel", BindingFlags.NonPublic | BindingFlags.Instance);
                var model = (IZpedModel)build.Invoke(new EmplHistoryStartup(IntPtr.Zero), new object[] { parametrs });

                Assert.That(model.Items.Single().Zped.Insurant.PolicyholderIp.Fio.LastName, Is.EqualTo(""));
            }
            finally
            {
                File.Delete(operatorFile);
            }
        }
    }
}
