CREATE TABLE "TestEntity" (Id serial PRIMARY KEY, Image bytea);
