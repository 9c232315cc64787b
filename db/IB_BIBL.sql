/* The table that the page lists and edits: TYPEID numbers the rows from 0 in the order the grid shows them. */
CREATE TABLE TYPES (TYPEID INTEGER NOT NULL PRIMARY KEY, TNAME VARCHAR(40));
INSERT INTO TYPES VALUES (0, 'Book');
INSERT INTO TYPES VALUES (1, 'Journal');
INSERT INTO TYPES VALUES (2, 'Article');
INSERT INTO TYPES VALUES (3, 'Thesis');
COMMIT;
