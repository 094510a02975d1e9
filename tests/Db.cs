/*
 * Each Exec opens its own connection from DSN_WMS, binds args by position as @p0, @p1 and so on,
 * and returns ExecuteScalar's value: the first column of the first row, or null. AddUser builds on
 * Exec to insert an agent and return the new id.
 */
using System;
using System.Configuration;
using MySqlConnector;

namespace SyvoRa.Tests
{
    /// <summary>
    /// Writes and reads the rows that a test needs, on the database of DSN_WMS; args are @p0, @p1...
    /// </summary>
    internal static class Db
    {
        public static object Exec(string sql, params object[] args)
        {
            using (var connection = new MySqlConnection(ConfigurationManager.ConnectionStrings["DSN_WMS"].ConnectionString))
            using (var command = new MySqlCommand(sql, connection))
            {
                connection.Open();
                for (int i = 0; i < args.Length; i++)
                {
                    command.Parameters.AddWithValue("@p" + i, args[i]);
                }
                return command.ExecuteScalar();
            }
        }

        public static int NewId()
        {
            // Ids range from 1000000 up to but not including int.MaxValue, so they stay clear of
            // small ids; a repeat is unlikely but possible.
            return Random.Shared.Next(1000000, int.MaxValue);
        }

        public static int AddUser(int teamId, bool acceptChats = true, bool loggedIn = true, int status = 1)
        {
            // The random login suffix keeps repeated users in one team distinct. The id comes from
            // the second statement's LAST_INSERT_ID.
            return Convert.ToInt32(Exec("INSERT INTO tbl_users (usergroupid, teamid, fname, lname, loginid, email, status, accept_chats, loggedin, createddate, updateddate) " +
                "VALUES (1, @p0, 'Ann', 'Lee', @p1, 'ann@example.com', @p2, @p3, @p4, NOW(), NOW()); SELECT LAST_INSERT_ID()",
                teamId, "login" + NewId(), status, acceptChats, loggedIn));
        }
    }
}
