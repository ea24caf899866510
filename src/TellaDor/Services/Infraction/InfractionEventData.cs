using System;


namespace TellaDor.Services.Infraction
{
    /// <summary>
    /// Only Points can be changed after construction; everything else is fixed by the constructor.
    /// </summary>
    [Serializable]
    public class InfractionEventData
    {
        private InfractionId id;
        private Category category;
        private int count;
        private string locutionkey;
        private float time;
        private int points;
        
        /// <summary>
        /// Leaves every field at its default, with a null LocutionKey and Count 0.
        /// </summary>
        public InfractionEventData() { }

        public InfractionEventData(InfractionId id, Category category, int count, string locutionKey, float time, int points)
        {
            this.id = id;
            this.category = category;
            this.count = count;
            this.locutionkey = locutionKey;
            this.time = time;
            this.points = points;
        }

        public override string ToString()
        {
            return $"InfractionId: {id}, Category: {category}, Count: {count}, LocutionKey: {locutionkey}, Time: {time}, InfractionPoints: {points}";
        }

        /**
         * Identificador de la infracción
         */
        public InfractionId Id
        {
            get => id;
        }

        /**
         * Categoría de la infracción (security/efficiency)
         */
        public Category Category
        {
            get => category;
        }

        /**
         * Numero de ocurrencias de la infracción
         */
        public int Count
        {
            get => count;
        }

        /**
         * Clave de la locución que se reproduce al cometer la infracción
         */
        public string LocutionKey
        {
            get => locutionkey;
        }

        /**
         * Tiempo tras cometer la infracción
         */
        public float Time
        {
            get => time;
        }

        /**
         * Puntos de la infracción
         */
        public int Points
        {
            get => points;
            // Writable so points can be adjusted after the event is created.
            set => points = value;
        }
        
    }
}
