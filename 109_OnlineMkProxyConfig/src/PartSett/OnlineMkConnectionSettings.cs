using System;
using OnlineMkProxy.Config.Interfaces.PartSett;

namespace OnlineMkProxy.Config.PartSett
{
    public class OnlineMkConnectionSettings : IOnlineMkConnectionSettings
    {
        /// <summary>
        /// Время TimeOut передачи запроса 
        /// </summary>
        public TimeSpan TimeOut { get; set; } = TimeSpan.FromSeconds(5);
        /// <summary>
        /// Адрес сервиса
        /// </summary>
        public string ServiceConnectionAddress { get; set; } = "https://checkservice.example/fc/";

        /// <summary>
        /// With the defaults, 30 tries spaced 500 ms apart add up to 15 seconds.
        /// </summary>
        public TimeSpan TimeBtwReqRes { get; set; }
            = TimeSpan.FromMilliseconds(500);
        public int CountOfTryGetResult { get; set; } = 30;
        public OnlineMkConnectionSettings()
        {
            
        }
        /// <summary>
        /// Property initializers run before this body, so the timeout, address, interval and try
        /// count keep their defaults. TestQueueName is null with the other constructor.
        /// </summary>
        public OnlineMkConnectionSettings(string testQueueName)
        {
            TestQueueName = testQueueName;
        }

        /// <summary>
        /// Имя очереди, с которой будут проходить тестовые запросы,
        /// при тестировании методов работы с внешним сервисом
        /// </summary>
        public string TestQueueName { get; set; }
        public override string ToString()
        {
            return this.GetAllMembersInString();
        }
    }
}
