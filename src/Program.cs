/*
 * Stores a System.Drawing Image in a database column through NHibernate and then reads it back.
 * The executing assembly's ClassMap types define the mapping. The first session inserts the
 * entity, and a second session loads it by the identifier the first produced.
 */
using System;
using FluentNHibernate.Cfg;
using FluentNHibernate.Cfg.Db;
using System.Reflection;
using NHibernate;
using FluentNHibernate.Mapping;
using System.Drawing;

namespace BlobRepro
{
    public class TestEntity
    {
        public virtual int Id { get; set; }
        public virtual Image Image { get; set; }
    }

    public class TestEntityMapping : ClassMap<TestEntity>
    {
        public TestEntityMapping()
        {
            Id(entity => entity.Id).GeneratedBy.Native();
            // Int32.MaxValue as the length lets the Image column hold large binary values; null
            // images are allowed.
            Map(entity => entity.Image).Length(Int32.MaxValue).Nullable();
        }
    }

    static class Program
    {
        static void Main()
        {
            ISessionFactory sessionFactory =
                Fluently.Configure()
                    .Mappings(config => config.FluentMappings.AddFromAssembly(Assembly.GetExecutingAssembly())
                        .ExportTo("."))
                        .Database(
                            Environment.GetEnvironmentVariable("BLOBREPRO_POSTGRES") is string postgres
                            ? PostgreSQLConfiguration.PostgreSQL82.ConnectionString(postgres) as IPersistenceConfigurer :
                            MsSqlConfiguration.MsSql2008.ConnectionString(
                            "Data Source=.\\SQLEXPRESS;Initial Catalog=BlobReproDb;Integrated Security=True")).
                            BuildSessionFactory();

            var imageEntity = new TestEntity();

            imageEntity.Image = Image.FromFile("food-photo.jpg");

            int id = -1;
            using (ISession session = sessionFactory.OpenSession())
            {
                session.SaveOrUpdate(imageEntity);
                // Flush writes the pending insert before the session closes, so the
                // database-generated Id is available.
                session.Flush();
                id = imageEntity.Id;
            }

            // A fresh session has an empty first-level cache, so Get reads the row from the
            // database.
            using (ISession session = sessionFactory.OpenSession())
            {
                imageEntity = session.Get<TestEntity>(id);
            }

        }
    }
}
