// Stand-in for the maker's ELLERIX.SqlWrapper library, which no registry serves: DBFactory runs a
// stored procedure over MySqlConnector on the connection string of the name it is given.
using System;
using System.Configuration;
using System.Data;
using MySqlConnector;

namespace ELLERIX.SqlWrapper
{
    public class DBFactory : IDisposable
    {
        private readonly MySqlConnection connection;
        private readonly MySqlCommand command;

        public DBFactory(string dsnName)
        {
            connection = new MySqlConnection(ConfigurationManager.ConnectionStrings[dsnName].ConnectionString);
            connection.Open();
            command = new MySqlCommand { Connection = connection, CommandType = CommandType.StoredProcedure };
        }

        // The type and size are not set on the parameter: MariaDB converts each value to the type
        // that the procedure declares, and MySqlConnector gives out values back in that type.
        public void AddInParam(string name, SqlType type, object value)
        {
            AddParam(name, ParameterDirection.Input, value);
        }

        public void AddInParam(string name, SqlType type, int size, object value)
        {
            AddParam(name, ParameterDirection.Input, value);
        }

        public void AddOutParam(string name, SqlType type, int size)
        {
            AddParam(name, ParameterDirection.Output, null);
        }

        public void AddInOutParam(string name, SqlType type, int size, object value)
        {
            AddParam(name, ParameterDirection.InputOutput, value);
        }

        public void RunProc(string name)
        {
            Prepare(name);
            command.ExecuteNonQuery();
        }

        public void RunProc(string name, out DataTable table)
        {
            Prepare(name);
            table = new DataTable();
            new MySqlDataAdapter(command).Fill(table);
        }

        public void RunProc(string name, out DataSet set, int count)
        {
            Prepare(name);
            set = new DataSet();
            new MySqlDataAdapter(command).Fill(set);
        }

        public object GetOutValue(string name)
        {
            return command.Parameters[name].Value;
        }

        public void Dispose()
        {
            command.Dispose();
            connection.Dispose();
        }

        private void AddParam(string name, ParameterDirection direction, object value)
        {
            command.Parameters.Add(new MySqlParameter { ParameterName = name, Direction = direction, Value = value });
        }

        // SQL Server gives a parameter that the caller leaves out its default; MariaDB has none,
        // so each IN parameter of the procedure that was not added goes as NULL.
        private void Prepare(string name)
        {
            command.CommandText = name;
            using (var query = new MySqlCommand("SELECT PARAMETER_NAME FROM information_schema.PARAMETERS WHERE SPECIFIC_SCHEMA = DATABASE() AND SPECIFIC_NAME = @name AND PARAMETER_MODE <> 'OUT'", connection))
            {
                query.Parameters.AddWithValue("@name", name);
                using (var reader = query.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        if (!command.Parameters.Contains(reader.GetString(0)))
                        {
                            AddParam(reader.GetString(0), ParameterDirection.Input, DBNull.Value);
                        }
                    }
                }
            }
        }
    }
}
