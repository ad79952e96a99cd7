CREATE TABLE "DForms" (
    "Id" INTEGER PRIMARY KEY AUTOINCREMENT,
    "RefEntityName" TEXT,
    "RefEntityId" INTEGER NOT NULL,
    "JsonElements" TEXT
);
