/*
 * Checks the organisation-info client against a server object built for each test from one login
 * pair and three organisation records. The first test signs in with a list of login pairs and
 * reads two records by INN. The second shows that a failed sign-in leaves later lookups refused.
 * SetUp must run before each test, because it creates the server whose Uri the client is given.
 * TearDown disposes that server.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DossierInterfaces;
using DossierLoader;
using DossierLoader.Exceptions;
using DossierServer;
using NUnit.Framework;

namespace Dialogs.Tests
{
    /// <summary>
    /// The Dossier client (161) against the stand-in service: sign-in, then an organisation by INN with its leader and
    /// address.
    /// </summary>
    public class DossierLoaderTests
    {
        private DossierServer.DossierServer _server;

        [SetUp]
        public void SetUp()
        {
            // Two records share the first INN: an inactive one with the older OGRN, and an active
            // one with a leader and address parts. The lookup test expects the active record's
            // OGRN, so the inactive record must not be chosen. The twelve-digit INN has only a
            // full name and no leader.
            _server = new DossierServer.DossierServer("operator", "secret", new[]
            {
                new DossierOrganization { Inn = "7705000001", Ogrn = "1027700000001", ShortName = "ООО \"Старая\"", Active = false },
                new DossierOrganization
                {
                    Inn = "7705000001", Kpp = "770501001", Ogrn = "1027700000002", ShortName = "ООО \"Ромашка\"", Address = "г. Москва, ул. Лесная, д. 1",
                    Leaders = { new DossierLeader { Position = "Генеральный директор", LastName = "Петров", FirstName = "Пётр", MiddleName = "Петрович" } },
                    AddressParts = { ["Index"] = "125009", ["CityType"] = "г", ["CityName"] = "Москва", ["StreetName"] = "Лесная", ["House"] = "1" }
                },
                new DossierOrganization { Inn = "770500000012", Ogrn = "304770000000012", FullName = "Иванов Иван Иванович" }
            });
        }

        [TearDown]
        public void TearDown() => _server.Dispose();

        [Test]
        public async Task GetInfoByInnAsync_AfterSignIn_GivesTheCurrentOrganisationWithItsLeaderAndAddress()
        {
            using var service = new OrgInfoService(_server.Uri.ToString());
            // A pair with the wrong password comes before the matching pair, and LoginSucces must
            // still end up true, so one failing pair does not end the sign-in.
            await service.AuthorizeAsync(new IAuthByLoginParam[] { new AuthByLoginParam("operator", "wrong"), new AuthByLoginParam("operator", "secret") });

            var org = await service.GetInfoByInnAsync("7705000001");
            var ip = await service.GetInfoByInnAsync("770500000012");

            Assert.That(service.LoginSucces, Is.True);
            Assert.That(org.Ogrn, Is.EqualTo("1027700000002"));
            Assert.That(org.Address, Is.EqualTo("г. Москва, ул. Лесная, д. 1"));
            Assert.That(org.Leader.Position + " " + org.Leader.LastName + " " + org.Leader.MiddleName, Is.EqualTo("Генеральный директор Петров Петрович"));
            Assert.That(org.FullAddress.Index + " " + org.FullAddress.CityType + " " + org.FullAddress.CityName + " " + org.FullAddress.StreetName + " " + org.FullAddress.House,
                Is.EqualTo("125009 г Москва Лесная 1"));
            // The twelve-digit INN's record has no leader, yet a leader is expected. Its position
            // is the sole-trader title, and its three name parts are the record's full name split
            // into words.
            Assert.That(ip.Leader.Position + " " + ip.Leader.LastName + " " + ip.Leader.FirstName + " " + ip.Leader.MiddleName,
                Is.EqualTo("Индивидуальный предприниматель Иванов Иван Иванович"));
        }

        [Test]
        public void AuthorizeAsync_WithAWrongLogin_FailsAndLeavesRequestsRefused()
        {
            using var service = new OrgInfoService(_server.Uri.ToString());

            // With the only pair wrong, sign-in must throw LoginFailedException with code -1. The
            // lookup at the end must then throw the same type, because no sign-in succeeded.
            var failed = Assert.ThrowsAsync<LoginFailedException>(() => service.AuthorizeAsync(new IAuthByLoginParam[] { new AuthByLoginParam("operator", "wrong") }));

            Assert.That(failed.Code, Is.EqualTo(-1));
            Assert.That(service.LoginSucces, Is.False);
            Assert.ThrowsAsync<LoginFailedException>(() => service.GetInfoByInnAsync("7705000001"));
        }
    }
}
